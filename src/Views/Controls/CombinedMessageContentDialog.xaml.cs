/*
 * Content dialog code-behind that hands the caller's ContentPresenter to ContentDialog and builds
 * its XAML content, adding no behavior.
 */
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// CombinedMessageContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class CombinedMessageContentDialog : ContentDialog
    {
        public CombinedMessageContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }
    }
}
