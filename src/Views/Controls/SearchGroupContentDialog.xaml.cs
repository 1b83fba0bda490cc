/*
 * Hosts the group-search dialog in the given ContentPresenter. Its content comes entirely from the
 * XAML that InitializeComponent loads.
 */
using System.Windows.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// SearchGroupContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SearchGroupContentDialog : Wpf.Ui.Controls.ContentDialog
    {
        public SearchGroupContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            InitializeComponent();
        }
    }
}
