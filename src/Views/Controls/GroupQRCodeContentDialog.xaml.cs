/*
 * Hosts the group QR-code dialog in the given ContentPresenter. All of its content comes from the
 * XAML that InitializeComponent loads.
 */
using System.Windows;
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// GroupQRCodeContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class GroupQRCodeContentDialog : Wpf.Ui.Controls.ContentDialog
    {
        public GroupQRCodeContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }
    }
}
