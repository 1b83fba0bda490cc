/*
 * Content dialog created on a given ContentPresenter, with its content defined in XAML.
 */
using System.Windows;
using System.Windows.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// CreateFriendGroupContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CreateFriendGroupContentDialog : Wpf.Ui.Controls.ContentDialog
    {
        public CreateFriendGroupContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }
        /// <summary>
        /// The Loaded handler is empty, so nothing runs here when the dialog loads.
        /// </summary>
        private void ContentDialog_Loaded(object sender, RoutedEventArgs e)
        {

        }

    }
}
