/*
 * Page bound to a RedEnvelopeDetailVM from the service provider. Disposing the page disposes the
 * view model, and pressing ShowDetailTB sets HasRedEnvelopeReceived.
 */
using System.Windows.Controls;
using MiriNo.ViewModels.Pages;
using MiriNo.Views.Windows;
using System.Windows.Input;
using MiriNo.Helpers;
using System.Windows.Threading;

namespace MiriNo.Views.Pages;

/// <summary>
/// RedEnvelopeDetailPage.xaml 的交互逻辑
/// </summary>
public partial class RedEnvelopeDetailPage : Page ,IDisposable
{
    public RedEnvelopeDetailPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<RedEnvelopeDetailVM>();
        InitializeComponent();
    }

    public void Dispose()
    {
        // Hands the view model's Dispose to DispatcherHelper at Normal priority without awaiting
        // it; nothing is disposed if DataContext is not that type.
        DispatcherHelper.UpdateOnUIThreadAsync(() =>
         {
             (DataContext as RedEnvelopeDetailVM)?.Dispose();
         }, DispatcherPriority.Normal);
    }

    /// <summary>
    /// 点击显示红包领取详情
    /// </summary>
    private void ShowDetailTB_MouseDown(object sender, MouseButtonEventArgs e)
    {
        (DataContext as RedEnvelopeDetailVM).HasRedEnvelopeReceived = true;
    }
}
