/*
 * Content dialog built on the caller's ContentPresenter, with its content defined in XAML.
 */
using MiriNo.ViewModels.Pages;
using System.Windows;
using System.Windows.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// ChangeFriendGroupNameContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeFriendGroupNameContentDialog : Wpf.Ui.Controls.ContentDialog
    {
        public ChangeFriendGroupNameContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }

        /// <summary>
        /// The Loaded handler body is empty, so loading the dialog runs no code-behind step.
        /// </summary>
        private void ContentDialog_Loaded(object sender, RoutedEventArgs e)
        {

        }
    }
}
