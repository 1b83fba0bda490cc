/*
 * Hosts the dialog for moving a contact to a friend group in the given ContentPresenter. Its XAML
 * defines all of its content.
 */
using System.Windows.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// MoveToFriendGroupContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MoveToFriendGroupContentDialog : Wpf.Ui.Controls.ContentDialog
    {
        public MoveToFriendGroupContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }
    }
}
