/*
 * Code-behind for the wallet page. It gets MyWalletVM from the service provider and limits the
 * three payment-password boxes to at most six digits of typed input.
 */
using MiriNo.ViewModels.Pages;
using Microsoft.Extensions.DependencyInjection;
using System.Linq;
using System.Windows.Input;

namespace MiriNo.Views.Pages;

/// <summary>
/// MyWallet.xaml 的交互逻辑
/// </summary>
public partial class MyWalletPage : System.Windows.Controls.Page
{
    public MyWalletPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<MyWalletVM>();
        InitializeComponent();  
    }

    private void OldPayPwdPb_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        // Typed input is rejected if any character is not a digit or if the box already holds six
        // characters. Example: with "12345" a "6" is accepted, and then a "7" is rejected.
        e.Handled = !e.Text.All(char.IsDigit) || !(OldPayPwdPb.Text.Length < 6);
    }

    private void NewPayPwdPb_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        e.Handled = !e.Text.All(char.IsDigit) || !(NewPayPwdPb.Text.Length < 6);
    }

    private void ConfirmedNewPayPwdPb_PreviewTextInput(object sender, TextCompositionEventArgs e)
    {
        e.Handled = !e.Text.All(char.IsDigit) || !(ConfirmedNewPayPwdPb.Text.Length < 6);
    }
}
