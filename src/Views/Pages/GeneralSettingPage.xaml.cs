/*
 * Code-behind that gets GeneralSettingVM from the service provider and sets it as the data context
 * before the XAML loads, so bindings see it.
 */
using MiriNo.ViewModels.Pages;
using Microsoft.Extensions.DependencyInjection;

namespace MiriNo.Views.Pages;

/// <summary>
/// GeneralSettingPage.xaml 的交互逻辑
/// </summary>
public partial class GeneralSettingPage : System.Windows.Controls.Page
{
    public GeneralSettingPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<GeneralSettingVM>();
        InitializeComponent();
    }
}
