/*
 * Device page that takes DeviceManagementVM from the provider as its DataContext.
 */
using MiriNo.ViewModels.Pages;

namespace MiriNo.Views.Pages;

/// <summary>
/// 登录设备管理
/// </summary>
public partial class DeviceManagementPage : Page
{
    public DeviceManagementPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<DeviceManagementVM>();
        InitializeComponent();
    }
}
