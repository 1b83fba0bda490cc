/*
 * Code-behind for the friend list page. It takes its view model from the service provider, sets
 * the page height from window-resize messages, switches button icons while hovered, and passes the
 * tree view's selection to the view model. A right-click first marks the tree item under the
 * pointer as selected. When the context menu opens, its items are rebuilt from that selection. The
 * "查看详情" item opens a flyout that hosts a detail page and sends the selected user id through the
 * messenger. Closing the flyout disposes that page.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Models;
using MiriNo.ViewModels.Pages;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Wpf.Ui.Controls;

namespace MiriNo.Views.Pages;

/// <summary>
/// FriendList.xaml 的交互逻辑
/// </summary>
public partial class FriendListPage : System.Windows.Controls.Page
{
    public FriendListPage(IServiceProvider provider)
    {
        // The data context is set before InitializeComponent, so XAML bindings resolve against
        // FriendListVM as soon as the elements are created.
        DataContext = provider.GetRequiredService<FriendListVM>();
        InitializeComponent();

        MessengerRegister();
        // InitializeAsync only awaits an already completed task, so this call finishes
        // synchronously and does no work.
        InitializeAsync();
    }

    /// <summary>
    /// 异步初始化页面
    /// </summary>
    private async Task InitializeAsync()
    {
        await Task.CompletedTask;
    }

    /// <summary>
    /// 消息订阅
    /// </summary>
    private void MessengerRegister()
    {
        // The weak-reference messenger holds no strong reference to the page. Registering the same
        // page twice for this message type throws, so this runs only from the constructor. Only
        // WindowResize messages are acted on, and they set the page height to the sent value.
        WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, double>>(this, (r, m) =>
        {
            if (m.Type == MessengerTypeEnum.WindowResize)
            {
                this.friendListPage.Height = m.Value;
            }
        });
    }

    /// <summary>
    /// The third SymbolIcon argument shows the filled glyph while the pointer is over the button,
    /// and the matching MouseLeave handler sets it back to false. The other hover pairs below
    /// follow the same pattern.
    /// </summary>
    private void AddFriendBtn_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Wpf.Ui.Controls.Button btn)
        {
            btn.Icon = new SymbolIcon(SymbolRegular.Add16, 14, true);
        }
    }

    private void AddFriendBtn_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Wpf.Ui.Controls.Button btn)
        {
            btn.Icon = new SymbolIcon(SymbolRegular.Add16, 14, false);
        }
    }

    private void CreateFriendGroupBtn_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Wpf.Ui.Controls.Button btn)
        {
            btn.Icon = new SymbolIcon(SymbolRegular.PeopleAdd16, 14, true);
        }
    }

    private void CreateFriendGroupBtn_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Wpf.Ui.Controls.Button btn)
        {
            btn.Icon = new SymbolIcon(SymbolRegular.PeopleAdd16, 14, false);
        }
    }

    /// <summary>
    /// 用户详情菜单
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void UserInfoMI_Click(object sender, RoutedEventArgs e)
    {
        // The flyout is opened and given its content before the message is sent, so the detail
        // page, taken from the service container, already exists when FriendDetailData goes out.
        FriendFlyout.IsOpen = true;
        FriendContent.Content = App.GetService<UserInfoDetailPage>()!;
        var friendListVM = DataContext as FriendListVM;
        // This handler is only attached to the menu item built when the selection is a
        // FriendInGroup, and the direct cast depends on that. If there is no view model or no
        // selected item, an empty user id is sent instead.
        WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, string>(MessengerTypeEnum.FriendDetailData, ((FriendInGroup?)friendListVM?.SelectedItem)?.UserId ?? string.Empty));
    }

    /// <summary>
    /// 个人信息窗口关闭后
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void FriendFlyout_Closed(Wpf.Ui.Controls.Flyout sender, RoutedEventArgs args)
    {
        (FriendContent.Content as UserInfoDetailPage)?.Dispose();
    }

    /// <summary>
    /// 选中项交给VM
    /// </summary>
    private void FriendGroupTV_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e) => ((FriendListVM)DataContext).SelectedItem = e.NewValue;

    /// <summary>
    /// 增加右键选择
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void FriendGroupTV_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
    {
        // 获取右键点击的原始源
        var originalSource = e.OriginalSource as DependencyObject;
        if (originalSource != null)
        {
            // 遍历视觉树以找到最近的 TreeViewItem
            var treeViewItem = FindVisualParent<System.Windows.Controls.TreeViewItem>(originalSource);
            if (treeViewItem != null)
            {
                // 取消之前选中的项
                var treeView = sender as System.Windows.Controls.TreeView;
                if (treeView != null)
                {
                    // Only the top-level containers are visited here. ContainerFromItem returns
                    // null for items whose container has not been generated, and those items are
                    // skipped.
                    foreach (var itemObj in treeView.Items)
                    {
                        var item = treeView.ItemContainerGenerator.ContainerFromItem(itemObj) as System.Windows.Controls.TreeViewItem;
                        if (item != null)
                        {
                            item.IsSelected = false;
                        }
                    }
                }

                // 设置右键点击的项为选中状态
                treeViewItem.IsSelected = true;
                // Focus moves keyboard focus to the item that was right-clicked, so it shows as
                // the focused selection while the menu is open.
                treeViewItem.Focus();

                // Handled stays false, so the right-click keeps routing and the context menu still
                // opens, now with the item under the pointer selected.
                e.Handled = false;
            }
        }
    }

    /// <summary>
    /// The search starts at the parent, so the element passed in is never returned. It walks up one
    /// visual parent per recursive call and returns null at the root. Example: a click on a text
    /// element inside an item's template climbs through the template's containers until it reaches
    /// the TreeViewItem.
    /// </summary>
    private T? FindVisualParent<T>(DependencyObject child) where T : DependencyObject
    {
        var parent = VisualTreeHelper.GetParent(child);
        if (parent == null)
            return null;

        if (parent is T typedParent)
            return typedParent;

        return FindVisualParent<T>(parent);
    }

    private void ContextMenu_Opened(object sender, RoutedEventArgs e)
    {
        if (sender is System.Windows.Controls.ContextMenu menu)
        {
            // PlacementTarget is the element the menu is attached to. Menus placed on anything
            // other than a TreeView are left unchanged.
            var tv = menu.PlacementTarget as System.Windows.Controls.TreeView;
            if (tv != null)
            {
                if (DataContext is FriendListVM friendListVM)
                {
                    var sl = tv.SelectedItem;
                    if (sl == null)
                    {
                        // With nothing selected, the method returns before Clear, so the menu
                        // keeps whatever items it had from the last time it opened.
                        return;
                    }
                     
                    // A FriendGroup maps to false. A FriendInGroup maps to true unless its UserId
                    // is one of the three listed ids, in which case it maps to false. Any other
                    // type maps to null. Only true adds items below.
                    bool? ItemType = sl switch
                    {
                        // 是分组
                        FriendGroup => false,
                        // 是子项
                        FriendInGroup _fi => !(_fi.UserId == "9999" || _fi.UserId == "10000" || _fi.UserId == "10001"),
                        _ => null,
                    };


                    // The items are cleared every time the menu opens so they do not pile up. For
                    // groups, the listed ids or unknown types, the menu ends up empty.
                    menu.Items.Clear();

                    // The four items are added in this order: send message, details, blacklist,
                    // delete. Each is gated on the same true value.
                    if (ItemType == true)
                    {
                        // 创建发送消息菜单项
                        var sendMessageMenuItem = new Wpf.Ui.Controls.MenuItem
                        {
                            Header = "发送消息",
                        };

                        // The command is looked up by path on the DataContext of the TreeView the
                        // menu is placed on. MenuChatCommand, MenuBlackUserCommand and
                        // MenuDeleteFriendCommand must exist on that view model.
                        var sendMessageBinding = new Binding
                        {
                            Path = new PropertyPath("PlacementTarget.DataContext.MenuChatCommand"),
                            RelativeSource = new RelativeSource
                            {
                                AncestorType = typeof(System.Windows.Controls.ContextMenu),
                                AncestorLevel = 1
                            }
                        };
                        sendMessageMenuItem.SetBinding(System.Windows.Controls.MenuItem.CommandProperty, sendMessageBinding);

                        // 将菜单项添加到 ContextMenu 中
                        menu.Items.Add(sendMessageMenuItem);
                    }

                    if (ItemType == true)
                    {
                        // 创建好友详情菜单项
                        var dataMenuItem = new Wpf.Ui.Controls.MenuItem
                        {
                            Header = "查看详情",
                        };
                        // Unlike the other items, details uses a Click handler rather than a bound
                        // command, so it runs UserInfoMI_Click in this page.
                        dataMenuItem.Click += UserInfoMI_Click;
                        menu.Items.Add(dataMenuItem);
                    }

                    if (ItemType == true)
                    {
                        // 创建拉黑好友菜单项
                        var blackUserMenuItem = new Wpf.Ui.Controls.MenuItem
                        {
                            Header = "加入黑名单",
                        };

                        // This binding follows the same PlacementTarget.DataContext path as the
                        // send-message item, targeting the blacklist command.
                        var blackUserBinding = new Binding
                        {
                            Path = new PropertyPath("PlacementTarget.DataContext.MenuBlackUserCommand"),
                            RelativeSource = new RelativeSource
                            {
                                AncestorType = typeof(System.Windows.Controls.ContextMenu),
                                AncestorLevel = 1
                            }
                        };
                        blackUserMenuItem.SetBinding(System.Windows.Controls.MenuItem.CommandProperty, blackUserBinding);

                        // 将菜单项添加到 ContextMenu 中
                        menu.Items.Add(blackUserMenuItem);
                    }

                    if (ItemType == true)
                    {
                        // 创建删除好友菜单项
                        var deleteFriendMenuItem = new Wpf.Ui.Controls.MenuItem
                        {
                            Header = "删除好友",
                        };

                        var deleteFriendBinding = new Binding
                        {
                            Path = new PropertyPath("PlacementTarget.DataContext.MenuDeleteFriendCommand"),
                            RelativeSource = new RelativeSource
                            {
                                AncestorType = typeof(System.Windows.Controls.ContextMenu),
                                AncestorLevel = 1
                            }
                        };
                        deleteFriendMenuItem.SetBinding(System.Windows.Controls.MenuItem.CommandProperty, deleteFriendBinding);
                        // 将菜单项添加到 ContextMenu 中
                        menu.Items.Add(deleteFriendMenuItem);
                    }
                }
            }
        }
    }
}
