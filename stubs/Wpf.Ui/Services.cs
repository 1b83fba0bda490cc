// Stand-in for the WPF-UI library: the services and interfaces the app resolves from DI.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Wpf.Ui.Controls;

[assembly: XmlnsDefinition("http://schemas.lepo.co/wpfui/2022/xaml", "Wpf.Ui.Controls")]
[assembly: XmlnsPrefix("http://schemas.lepo.co/wpfui/2022/xaml", "ui")]
[assembly: ThemeInfo(ResourceDictionaryLocation.None, ResourceDictionaryLocation.SourceAssembly)]

namespace Wpf.Ui;

public interface ISnackbarService
{
    void SetSnackbarPresenter(SnackbarPresenter presenter);
    void Show(string title, string message, ControlAppearance appearance, IconElement? icon, TimeSpan timeout);
}

public class SnackbarService : ISnackbarService
{
    private SnackbarPresenter? _presenter;
    public void SetSnackbarPresenter(SnackbarPresenter presenter) => _presenter = presenter;
    /// <summary>
    /// This stub never passes the appearance to the presenter, so every snackbar looks the same.
    /// WPF-UI styles a snackbar by its ControlAppearance.
    /// </summary>
    public void Show(string title, string message, ControlAppearance appearance, IconElement? icon, TimeSpan timeout)
        => _presenter?.Show(title, message, icon, timeout);
}

public interface IContentDialogService
{
    void SetDialogHost(ContentPresenter host);
    ContentPresenter? GetDialogHost();
}

public class ContentDialogService : IContentDialogService
{
    private ContentPresenter? _host;
    public void SetDialogHost(ContentPresenter host) => _host = host;
    public ContentPresenter? GetDialogHost() => _host;
}

public interface IPageService
{
    T? GetPage<T>() where T : class;
    object? GetPage(Type pageType);
}

public interface INavigationService
{
    void SetNavigationControl(INavigationView navigation);
    bool Navigate(Type pageType);
}

public class NavigationService : INavigationService
{
    private INavigationView? _view;
    public void SetNavigationControl(INavigationView navigation) => _view = navigation;
    public bool Navigate(Type pageType) => _view?.Navigate(pageType) ?? false;
}

public interface INavigationWindow
{
    INavigationView GetNavigation();
    bool Navigate(Type pageType);
    void SetPageService(IPageService pageService);
    void ShowWindow();
    void CloseWindow();
    void SetServiceProvider(IServiceProvider serviceProvider);
}
