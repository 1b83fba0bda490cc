// Stand-in for the WPF-UI library: a list of menu items beside a frame that shows the chosen page.
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Navigation;

namespace Wpf.Ui.Controls;

public interface INavigationView
{
    bool Navigate(Type pageType, object? dataContext = null);
    void SetPageService(IPageService pageService);
}

public class NavigationViewItem : ListBoxItem
{
    public static readonly DependencyProperty TargetPageTypeProperty = DependencyProperty.Register(nameof(TargetPageType), typeof(Type), typeof(NavigationViewItem));

    public Type? TargetPageType { get => (Type?)GetValue(TargetPageTypeProperty); set => SetValue(TargetPageTypeProperty, value); }
}

[ContentProperty(nameof(MenuItems))]
public class NavigationView : ContentControl, INavigationView
{
    private readonly Frame _frame = new() { NavigationUIVisibility = NavigationUIVisibility.Hidden };
    private IPageService? _pageService;
    private readonly ListBox _list;
    private FrameworkElement? _page;

    public NavigationView()
    {
        var list = _list = new ListBox { ItemsSource = MenuItems, MinWidth = 160 };
        list.SelectionChanged += (_, _) => { if (list.SelectedItem is NavigationViewItem { TargetPageType: { } type } && type != _page?.GetType()) Navigate(type); };
        DockPanel.SetDock(list, Dock.Left);
        Content = new DockPanel { Children = { list, _frame } };
    }

    public ObservableCollection<NavigationViewItem> MenuItems { get; } = new();

    public void SetPageService(IPageService pageService) => _pageService = pageService;

    /// <summary>Shows the page the page service gives for the type, selects its menu item and tells INavigationAware view models.</summary>
    public bool Navigate(Type pageType, object? dataContext = null)
    {
        if (_pageService?.GetPage(pageType) is not FrameworkElement page) return false;
        if (dataContext != null) page.DataContext = dataContext;
        (_page?.DataContext as INavigationAware)?.OnNavigatedFrom();
        _page = page;
        _frame.Navigate(page);
        _list.SelectedItem = MenuItems.FirstOrDefault(i => i.TargetPageType == pageType);
        (page.DataContext as INavigationAware)?.OnNavigatedTo();
        return true;
    }
}
