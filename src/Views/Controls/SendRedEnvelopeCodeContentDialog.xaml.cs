/*
 * Payment-password dialog for sending a red envelope; the given presenter becomes the base
 * ContentDialog's host.
 */
using System.Windows.Controls;

namespace MiriNo.Views.Controls;

/// <summary>
/// 发红包的支付密码（DataContext 为 ChatBoxVM）
/// </summary>
public partial class SendRedEnvelopeCodeContentDialog : Wpf.Ui.Controls.ContentDialog
{
    public SendRedEnvelopeCodeContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
    {
        InitializeComponent();
    }
}
