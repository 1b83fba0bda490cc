/*
 * Page whose DataContext is the PrivacySettingVM resolved from the service provider, assigned
 * before the XAML is built.
 */
using MiriNo.ViewModels.Pages;
using System.Windows.Controls;

namespace MiriNo.Views.Pages;

/// <summary>
/// PrivacySettingPage.xaml 的交互逻辑
/// </summary>
public partial class PrivacySettingPage : Page
{
    public PrivacySettingPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<PrivacySettingVM>();
        InitializeComponent();
    }
}
