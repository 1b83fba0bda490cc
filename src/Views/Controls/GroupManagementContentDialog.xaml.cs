/*
 * A ContentDialog that only loads its XAML content and adds no code-behind logic.
 */
using Wpf.Ui.Controls;

namespace MiriNo.Views.Controls;

/// <summary>
/// GroupManagementContentDialog.xaml 的交互逻辑
/// </summary>
public partial class GroupManagementContentDialog : ContentDialog
{
    public GroupManagementContentDialog(ContentPresenter contentPresenter)
       : base(contentPresenter)
    {
        this.InitializeComponent();
    }
}
