/*
 * Creates a WPF UI content dialog on the caller's ContentPresenter and loads its XAML layout, with
 * no other code-behind behavior.
 */
using System.Windows.Controls;
using Wpf.Ui.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// AddWaysContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class AddWaysContentDialog : ContentDialog
    {
        public AddWaysContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }
    }
}
