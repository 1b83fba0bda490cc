/*
 * Red envelope details dialog; the given presenter is passed to the base ContentDialog as its
 * host.
 */
using System.Windows.Controls;

namespace MiriNo.Views.Controls;

/// <summary>
/// 发红包：金额、个数、祝福语、类型（DataContext 为 ChatBoxVM）
/// </summary>
public partial class SendRedEnvelopeContentDialog : Wpf.Ui.Controls.ContentDialog
{
    public SendRedEnvelopeContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
    {
        InitializeComponent();
    }
}
