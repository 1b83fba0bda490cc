/*
 * Code-behind for a WPF UI content dialog that only builds its XAML content on the
 * ContentPresenter supplied by the caller.
 */
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// AddGroupNoticeContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AddGroupNoticeContentDialog : ContentDialog
    {
        public AddGroupNoticeContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }
    }
}
