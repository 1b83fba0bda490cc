/*
 * Code-behind for a WPF UI content dialog whose constructor passes the ContentPresenter to the
 * base class and loads the XAML content.
 */
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// ChangeFriendGroupOrderContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ChangeFriendGroupOrderContentDialog : ContentDialog
    {
        public ChangeFriendGroupOrderContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }
    }
}
