/*
 * Page that resolves NotificationVM from the service provider and sets it as DataContext before
 * building its XAML.
 */
using MiriNo.ViewModels.Pages;
using System.Windows.Controls;

namespace MiriNo.Views.Pages;

/// <summary>
/// NotificationPage.xaml 的交互逻辑
/// </summary>
public partial class NotificationPage : Page
{
    public NotificationPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<NotificationVM>();
        InitializeComponent();
    }
}
