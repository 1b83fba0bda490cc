/*
 * Code-behind for a WPF UI content dialog hosted in the ContentPresenter passed to its
 * constructor.
 */
using System.Windows;
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// AddFriendsContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AddFriendsContentDialog : ContentDialog
    {
        public AddFriendsContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }

        private void ContentDialog_Loaded(object sender, RoutedEventArgs e)
        {
            // Runs on Loaded, so the account box takes keyboard focus as soon as the dialog
            // appears.
            FriendAccountTB.Focus();
        }
    }
}
