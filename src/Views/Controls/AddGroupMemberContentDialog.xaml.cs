/*
 * Keeps FriendListLV's selection and the SelectedAddFriends collection of the ChatBoxVM
 * DataContext in step. User selections are copied into the collection, refiltering rebuilds the
 * selection from it, and a messenger message can deselect a friend.
 */
using MiriNo.ViewModels.Pages;
using System.Windows;
using System.Windows.Controls;
using Wpf.Ui.Controls;
using MiriNo.Models;
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using System.Windows.Data;
using ListView = Wpf.Ui.Controls.ListView;
using TextBox = Wpf.Ui.Controls.TextBox;

namespace MiriNo.Views.Controls;

/// <summary>
/// AddGroupMemberContentDialog.xaml 的交互逻辑
/// </summary>
public partial class AddGroupMemberContentDialog : ContentDialog
{
    public AddGroupMemberContentDialog(ContentPresenter contentPresenter) : base(contentPresenter)
    {
        InitializeComponent();
        MessengerRegister();
    }

    private void MessengerRegister()
    {
        WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, Friend>>(this, (r, m) =>
        {
            // Removing the friend from SelectedItems raises SelectionChanged, and that handler
            // then drops it from SelectedAddFriends.
            if (m.Type == MessengerTypeEnum.RemoveSelectedAddMember)
                FriendListLV.SelectedItems.Remove(m.Value);
        });
    }

    public bool IsFiltering { get; set; }

    private void FilterTB_TextChanged(object sender, TextChangedEventArgs e)
    {
        // While this flag is set, selection events caused by refiltering and by the re-adding
        // below leave SelectedAddFriends untouched.
        IsFiltering = true;
        var view = CollectionViewSource.GetDefaultView(FriendListLV.ItemsSource);
        if (view != null)
        {
            view.Filter = (obj) =>
            {
                if (obj is Friend friend)
                {
                    // With remark search on, friends without a non-blank remark never match;
                    // otherwise the nickname is tested case-insensitively, so "an" matches "Anna".
                    if (RemarkSearchingTB.IsChecked ?? false)
                    {
                        return !string.IsNullOrWhiteSpace(friend.RemarkName) && friend.RemarkName.Contains(FilterTB.Text, StringComparison.CurrentCultureIgnoreCase);
                    }
                    return friend.NickName.Contains(FilterTB.Text, StringComparison.CurrentCultureIgnoreCase);
                }
                return false;
            };
        }
        //遍历全局选中集合//把选中的好友添加到selectedItems
        foreach (var item in (DataContext as ChatBoxVM).SelectedAddFriends)
        {
            // Re-selects friends chosen earlier so they show as selected once they are visible
            // again.
            FriendListLV.SelectedItems.Add(item);
        }
        IsFiltering = false;
    }

    private void FriendListLV_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        if (IsFiltering)
            return;
        var context = (DataContext as ChatBoxVM);
        // Only the first added or removed item is applied, and an addition wins over a removal in
        // the same event.
        if (e.AddedItems.Count > 0)
        {
            var friend = e.AddedItems[0] as Friend;
            context.SelectedAddFriends.Add(friend);
        }
        else if (e.RemovedItems.Count > 0)
        {
            var friend = e.RemovedItems[0] as Friend;
            context.SelectedAddFriends.Remove(friend);
        }
    }

    private void RemarkSearchingTB_Click(object sender, RoutedEventArgs e)
    {
        // The handler ignores its arguments, so this only reapplies the filter for the check box's
        // new state.
        FilterTB_TextChanged(null, null);
    }
}
