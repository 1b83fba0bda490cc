/*
 * Page that acts as an INavigationWindow around its own SettingsNavigation control. It resolves
 * SettingsVM as its DataContext and wires the shared page and navigation services to that control.
 */
using MiriNo.ViewModels.Pages;
using System.Windows.Controls;
using Wpf.Ui;

namespace MiriNo.Views.Pages;

/// <summary>
/// SettingsPage.xaml 的交互逻辑
/// </summary>
public partial class SettingsPage : Page , INavigationWindow
{
    private readonly IServiceProvider _provider;
    public SettingsPage(IServiceProvider provider)
    {
        _provider = provider;
        DataContext = provider.GetRequiredService<SettingsVM>();
        InitializeComponent();
        // Must come after InitializeComponent, which creates the SettingsNavigation field these
        // calls use.
        SetPageService(provider.GetRequiredService<Wpf.Ui.IPageService>());
        provider.GetRequiredService<Wpf.Ui.INavigationService>().SetNavigationControl(SettingsNavigation);
    }

    public Wpf.Ui.Controls.INavigationView GetNavigation()
    {
        return SettingsNavigation;
    }

    public bool Navigate(Type pageType)
    {
        return SettingsNavigation.Navigate(pageType);
    }

    public void SetPageService(IPageService pageService)
    {
        SettingsNavigation.SetPageService(pageService);
    }

    /// <summary>
    /// The window show, close and service-provider members have empty bodies.
    /// </summary>
    public void ShowWindow()
    {

    }

    public void CloseWindow()
    {

    }

    public void SetServiceProvider(IServiceProvider serviceProvider)
    {
    }
}
