/*
 * Page bound to the UserInfoDetailVM from the service provider; its Dispose passes disposal of
 * that view model to DispatcherHelper.
 */
using MiriNo.ViewModels.Pages;
using System.Windows.Controls;
using MiriNo.Helpers;
using System.Windows.Threading;

namespace MiriNo.Views.Pages;

/// <summary>
/// UserInfoDetailPage.xaml 的交互逻辑
/// </summary>
public partial class UserInfoDetailPage : Page, IDisposable
{
    public UserInfoDetailPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<UserInfoDetailVM>();
        InitializeComponent();
    }

    public void Dispose()
    {
        // Disposal is queued at Normal priority and not awaited, and a DataContext of another type
        // is skipped.
        DispatcherHelper.UpdateOnUIThreadAsync(() =>
         {
             (DataContext as UserInfoDetailVM)?.Dispose();
         }, DispatcherPriority.Normal);

    }
}
