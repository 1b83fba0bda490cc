/*
 * Hosts the group-notice dialog in the given ContentPresenter. All of its content comes from the
 * XAML that InitializeComponent loads.
 */
using System.Windows;
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// GroupNoticeContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class GroupNoticeContentDialog : Wpf.Ui.Controls.ContentDialog
    {
        public GroupNoticeContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }
    }
}
