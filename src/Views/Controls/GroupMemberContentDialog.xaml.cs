/*
 * Lets the user filter a group's member list by name and opens a right-click menu on a member
 * whose entries depend on the user's role and the clicked member's role. The filter is set on the
 * shared default collection view of GroupMembersIC's items and reads FilterTB's current text each
 * time it runs. A CloseGroupMemberContentDialog message empties the text box and reapplies the
 * filter. The context menu is rebuilt on every open, and each entry binds its command to the
 * dialog's DataContext and passes the clicked member as its parameter.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Models;
using MiriNo.ViewModels.Pages;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Wpf.Ui.Controls;

namespace MiriNo.Views.Controls
{
    /// <summary>
    /// GroupMemberContentDialog.xaml 的交互逻辑
    /// </summary>
    public partial class GroupMemberContentDialog : Wpf.Ui.Controls.ContentDialog
    {
        public GroupMemberContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
        {
            // InitializeComponent must run before the handler is registered, because the handler
            // uses FilterTB.
            InitializeComponent();

            ////注册接收消息
            MessengerRegister();
        }

        /// <summary>
        /// 消息接收消息处理器
        /// </summary>
        private void MessengerRegister()
        {
            // The dialog registers itself as the recipient, and the lambda gets the message as m.
            // The lambda is async but awaits nothing, and any exception it throws is caught and
            // ignored.
            WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum>>(this, async (r, m) =>
            {
                try
                {
                    if (m.Type == MessengerTypeEnum.CloseGroupMemberContentDialog)
                    {
                        this.FilterTB.Text = string.Empty;
                        // Passing null for both arguments works because the handler uses neither.
                        // With empty text, Contains returns true for any non-null name, so every
                        // member with a CardName or a ShowName is shown again.
                        this.FilterTB_TextChanged(null, null);
                    }
                }
                catch (Exception ex)
                {
                }
            });
        }

        private void FilterTB_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            try
            {
                // All controls bound to this same source share the default view, so they all see
                // the filter. If no view comes back, nothing changes.
                if(CollectionViewSource.GetDefaultView(GroupMembersIC.ItemsSource) is ICollectionView view)
                {
                    // The lambda reads FilterTB.Text each time an item is tested, not once when
                    // the filter is set. Setting Filter makes the view refresh.
                    view.Filter = (obj) =>
                    {
                        // A member matches when either name contains the text, ignoring case in
                        // the current culture. For example, the text "li" matches a CardName of
                        // "Alice". A null name counts as no match, and any item that isn't a
                        // RoomMember is hidden.
                        return obj is RoomMember rm && ((rm.CardName?.Contains(FilterTB.Text, StringComparison.CurrentCultureIgnoreCase) ?? false) || (rm.ShowName?.Contains(FilterTB.Text, StringComparison.CurrentCultureIgnoreCase) ?? false));
                    };
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the menu items at the moment the menu opens, so they match the member that was
        /// clicked and the current role of the viewer.
        /// </summary>
        private void ContextMenu_Opened(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.ContextMenu cm)
            {
                // 获取群聊
                if(DataContext is not ChatBoxVM vm) {return;}
                // The clicked member is the DataContext of the element the menu was opened on.
                if (((FrameworkElement)cm.PlacementTarget).DataContext is not RoomMember member) {return;}

                // Removes the items left from the last opening, which may have belonged to a
                // different member.
                cm.Items.Clear();

                // Every command receives the clicked RoomMember. The command is looked up on
                // the dialog's DataContext (a context menu sits outside the dialog's visual tree).
                Wpf.Ui.Controls.MenuItem detailMenuItem = new Wpf.Ui.Controls.MenuItem() { Header = "查看详情", CommandParameter = ((FrameworkElement)cm.PlacementTarget).DataContext };
                // The path starts at this dialog, so the command comes from whatever object is the
                // dialog's DataContext at the moment the binding is evaluated.
                System.Windows.Data.Binding detailMenubind = new System.Windows.Data.Binding()
                {
                    Path = new PropertyPath("DataContext.MenuUserInfoDetailCommand"),
                    Source = this
                };
                System.Windows.Data.BindingOperations.SetBinding(detailMenuItem, Wpf.Ui.Controls.MenuItem.CommandProperty, detailMenubind);
                cm.Items.Add(detailMenuItem);

                // Only an owner can transfer ownership, and not to a member who is already the
                // owner.
                if (vm.Role == RoomMemberRoleEnum.Owner && member.Role != (int)RoomMemberRoleEnum.Owner)
                {
                    Wpf.Ui.Controls.MenuItem transferGroupOwnerMenuItem = new Wpf.Ui.Controls.MenuItem() { Header = "转让群主", CommandParameter = ((FrameworkElement)cm.PlacementTarget).DataContext };
                    System.Windows.Data.Binding transferGroupOwnerMenubind = new System.Windows.Data.Binding()
                    {
                        Path = new PropertyPath("DataContext.MenuTransferGroupOwnerCommand"),
                        Source = this
                    };
                    System.Windows.Data.BindingOperations.SetBinding(transferGroupOwnerMenuItem, Wpf.Ui.Controls.MenuItem.CommandProperty, transferGroupOwnerMenubind);
                    cm.Items.Add(transferGroupOwnerMenuItem);
                }

                // 暂时支持群管理功能
                if (vm.Role == RoomMemberRoleEnum.Owner && member.Role != (int)RoomMemberRoleEnum.Owner)
                {
                    // The header switches between removing and granting admin, depending on
                    // whether the clicked member is an admin now.
                    Wpf.Ui.Controls.MenuItem assignGroupAdminMenuItem = new Wpf.Ui.Controls.MenuItem() { Header = member.Role == (int)RoomMemberRoleEnum.Admin ? "取消管理员" : "指定管理员", CommandParameter = ((FrameworkElement)cm.PlacementTarget).DataContext };
                    System.Windows.Data.Binding assignGroupAdminMenubind = new System.Windows.Data.Binding()
                    {
                        Path = new PropertyPath("DataContext.MenuAssignGroupAdminCommand"),
                        Source = this
                    };
                    System.Windows.Data.BindingOperations.SetBinding(assignGroupAdminMenuItem, Wpf.Ui.Controls.MenuItem.CommandProperty, assignGroupAdminMenubind);
                    cm.Items.Add(assignGroupAdminMenuItem);
                }

                // 暂时支持群管理-隐身功能
                if (vm.Role == RoomMemberRoleEnum.Owner && member.Role != (int)RoomMemberRoleEnum.Owner)
                {
                    // This item is added collapsed and disabled, so it is in the menu but never
                    // shown or clickable.
                    Wpf.Ui.Controls.MenuItem assignGroupInvisibleUserMenuItem = new Wpf.Ui.Controls.MenuItem() { Header = member.Role == (int)RoomMemberRoleEnum.Invisible ? "取消隐身人" : "指定隐身人", CommandParameter = ((FrameworkElement)cm.PlacementTarget).DataContext, Visibility = Visibility.Collapsed, IsEnabled = false };
                    System.Windows.Data.Binding assignGroupInvisibleUserMenubind = new System.Windows.Data.Binding()
                    {
                        Path = new PropertyPath("DataContext.MenuAssignGroupInvisibleUserCommand"),
                        Source = this
                    };
                    System.Windows.Data.BindingOperations.SetBinding(assignGroupInvisibleUserMenuItem, Wpf.Ui.Controls.MenuItem.CommandProperty, assignGroupInvisibleUserMenubind);
                    cm.Items.Add(assignGroupInvisibleUserMenuItem);
                }

                // Owners and admins can remove or mute only plain members. Admins and the owner
                // never get these two items.
                if (vm.Role == RoomMemberRoleEnum.Owner || vm.Role == RoomMemberRoleEnum.Admin)
                {
                    if (member.Role == (int)RoomMemberRoleEnum.Member)
                    {
                        Wpf.Ui.Controls.MenuItem DeleteMenuItem = new Wpf.Ui.Controls.MenuItem() { Header = "移除该成员", CommandParameter = ((FrameworkElement)cm.PlacementTarget).DataContext };
                        System.Windows.Data.Binding Deletebind = new System.Windows.Data.Binding()
                        {
                            Path = new PropertyPath("DataContext.DeleteGroupMemberCommand"),
                            Source = this
                        };
                        System.Windows.Data.BindingOperations.SetBinding(DeleteMenuItem, Wpf.Ui.Controls.MenuItem.CommandProperty, Deletebind);
                        cm.Items.Add(DeleteMenuItem);
                        // Here the parameter is the member variable. It is the same object as the
                        // PlacementTarget DataContext used by the other items.
                        Wpf.Ui.Controls.MenuItem bannedMenuItem = new Wpf.Ui.Controls.MenuItem() { Header = member.IsBanned ? "取消禁言" : "禁言", CommandParameter = member };
                        System.Windows.Data.BindingOperations.SetBinding(bannedMenuItem, Wpf.Ui.Controls.MenuItem.CommandProperty, new System.Windows.Data.Binding() { Path = new PropertyPath("DataContext.MenuBannedMemberCommand"), Source = this });
                        cm.Items.Add(bannedMenuItem);
                    }
                }

            }
        }
    }
}
