/*
 * Backs a dialog for creating a group: the user picks members from a friend ListView, can narrow
 * it by nickname or remark, and fills in a name and description. The view model's SelectedFriends
 * list holds the choice, while the ListView selection mirrors it and is rebuilt after each filter.
 * IsFiltering stops the selection handler from acting while filtering rewrites the selection, and
 * a messenger message lets other code deselect a friend. The primary button goes ahead only once
 * name, description and members are all filled.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Models;
using MiriNo.ViewModels.Pages;
using Wpf.Ui.Controls;
using MessageBox = Wpf.Ui.Controls.MessageBox;

namespace MiriNo.Views.Controls;

/// <summary>
/// CreateGroupContentDialog.xaml 的交互逻辑
/// </summary>
public partial class CreateGroupContentDialog : ContentDialog
{
    public CreateGroupContentDialog(ContentPresenter contentPresenter)
       : base(contentPresenter)
    {
        this.InitializeComponent();
        this.MessengerRegister();
    }

    /// <summary>
    /// 信使
    /// </summary>
    private void MessengerRegister()
    {
        // Registered against this dialog through the weak messenger. Removing the friend from
        // SelectedItems raises SelectionChanged, which then drops it from the view model's
        // SelectedFriends.
        WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, Friend>>(this, (r, m) =>
        {
            switch (m.Type)
            {
                case MessengerTypeEnum.RemoveSelectedFriend:
                    this.FriendListLV.SelectedItems.Remove(m.Value);
                    break;
            }
        });
    }

    public bool IsFiltering { get; set; }

    #region 筛选
    private void FilterTB_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
        // Set before the view is touched, so that selection changes caused by the filter and the
        // restore loop are not written back to SelectedFriends.
        IsFiltering = true;

        //根据输入对View进行刷新
        var collection = System.Windows.Data.CollectionViewSource.GetDefaultView(this.FriendListLV.ItemsSource);
        if (collection != null)
        {
            // Assigning Filter refreshes the view at once, and the predicate reads FilterTB.Text
            // and the remark toggle each time it runs. Friends without a remark never match in
            // remark mode. For example, text "li" with the toggle on keeps only friends whose
            // RemarkName contains "li", ignoring case.
            collection.Filter = new Predicate<object>(obj =>
            {
                if (obj is Friend r)
                {
                    if (RemarkSearchingTB.IsChecked == true)
                    {
                        return !string.IsNullOrWhiteSpace(r.RemarkName) && r.RemarkName.Contains(FilterTB.Text, StringComparison.CurrentCultureIgnoreCase);
                    }
                    else
                    {
                        return r.NickName.Contains(FilterTB.Text, StringComparison.CurrentCultureIgnoreCase);
                    }
                }
                return false;
            });
        }

        //还原选项
        foreach (var f in (this.DataContext as GroupListVM).SelectedFriends)
        {
            this.FriendListLV.SelectedItems.Add(f);
        }

        IsFiltering = false;
    }
    #endregion

    #region 选择好友列表
    private void FriendListLV_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
        if (IsFiltering) //筛选导致的选中，不做处理
        {
            return;
        }

        GroupListVM vm = this.DataContext as GroupListVM;
        // Takes the first added item, or else the first removed one, and applies it to
        // SelectedFriends.
        if (e.AddedItems.Count > 0)
        {
            Friend f = e.AddedItems[0] as Friend;
            vm.SelectedFriends.Add(f);
        }
        else if (e.RemovedItems.Count > 0)
        {
            Friend f = e.RemovedItems[0] as Friend;
            vm.SelectedFriends.Remove(f);
        }
    }
    #endregion

    #region 点击按钮时
    protected override async void OnButtonClick(ContentDialogButton button)
    {
        if (button == ContentDialogButton.Primary)
        {
            // Checks run in the order name, description, members, and only the first failure is
            // shown. A failed check never calls the base handler.
            if (string.IsNullOrWhiteSpace(this.GroupNameTB.Text))
            {
                MessageBox messageBox = new MessageBox();
                messageBox.Title = "提示";
                messageBox.Content = "群名称不能为空";
                messageBox.CloseButtonText = "确定";
                messageBox.IsPrimaryButtonEnabled = false;
                await messageBox.ShowDialogAsync();
            }
            else if (string.IsNullOrWhiteSpace(this.GroupDescriptionTB.Text))
            {
                MessageBox messageBox = new MessageBox();
                messageBox.Title = "提示";
                messageBox.Content = "群描述不能为空";
                messageBox.CloseButtonText = "确定";
                messageBox.IsPrimaryButtonEnabled = false;
                await messageBox.ShowDialogAsync();
            }
            else if (this.SelectedFriendsIC.Items == null || this.SelectedFriendsIC.Items.Count == 0)
            {
                MessageBox messageBox = new MessageBox();
                messageBox.Title = "提示";
                messageBox.Content = "成员不能为空";
                messageBox.CloseButtonText = "确定";
                messageBox.IsPrimaryButtonEnabled = false;
                await messageBox.ShowDialogAsync();
            }
            else
            {
                base.OnButtonClick(button);
            }
        }
        else
        {
            base.OnButtonClick(button);
        }
    }
    #endregion

    private void RemarkSearchingTB_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        // The handler ignores its arguments, so switching the search mode just runs the filter
        // again with the current text.
        FilterTB_TextChanged(null, null);
    }
}
