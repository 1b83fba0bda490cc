/*
 * Hosts the group-robot dialog in the given ContentPresenter. Its content comes entirely from the
 * XAML that InitializeComponent loads.
 */
using System.Windows.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// RoomRobotContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class RoomRobotContentDialog : Wpf.Ui.Controls.ContentDialog
    {
        public RoomRobotContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }
    }
}
