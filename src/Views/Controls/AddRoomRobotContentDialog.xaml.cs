/*
 * Content dialog code-behind with no logic of its own beyond loading its XAML inside the given
 * ContentPresenter.
 */
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// AddRoomRobotContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AddRoomRobotContentDialog : ContentDialog
    {
        public AddRoomRobotContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }
    }
}
