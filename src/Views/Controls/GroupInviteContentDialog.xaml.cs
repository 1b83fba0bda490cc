using MiriNo.Models;
using MiriNo.ViewModels;
using MiriNo.ViewModels.Pages;
using Wpf.Ui.Controls;
using Button = Wpf.Ui.Controls.Button;
using MenuItem = Wpf.Ui.Controls.MenuItem;
using TextBlock = Wpf.Ui.Controls.TextBlock;

namespace MiriNo.Views.Controls;

/// <summary>
/// GroupInviteContentDialog.xaml 的交互逻辑
/// </summary>
public partial class GroupInviteContentDialog : ContentDialog
{
    public GroupInviteContentDialog(ContentPresenter contentPresenter)
       : base(contentPresenter)
    {
        this.InitializeComponent();
    }

    /// <summary>
    /// ContextMenu菜单打开时，动态生成Item项
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ContextMenu_Opened(object sender, RoutedEventArgs e)
    {
        // Rebuild the menu on every opening so CommandParameter is the data item of the row that
        // was right-clicked.
        if (sender is ContextMenu contextMenu)
        {
            // Without a ChatBoxVM as DataContext the menu is left unchanged.
            if (this.DataContext is not ChatBoxVM vm)
            {
                return;
            }
            //移动前先清空现有菜单
            contextMenu.Items.Clear();
            //动态生成菜单并应用布局及数据绑定
            MenuItem item = new MenuItem
            {
                Header = "查看详情",
                CommandParameter = ((FrameworkElement)contextMenu.PlacementTarget).DataContext
            };
            // The command is looked up on the dialog's DataContext, not on the row's own item (a
            // context menu sits outside the dialog's visual tree).
            Binding binding = new Binding
            {
                Path = new PropertyPath("DataContext.MenuUserInfoDetailCommand"),
                Source = this
            };
            item.SetBinding(MenuItem.CommandProperty, binding);
            contextMenu.Items.Add(item);
        }
    }
}
