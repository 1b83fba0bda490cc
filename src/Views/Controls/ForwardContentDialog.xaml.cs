/*
 * Backs a dialog for choosing friends to forward a message to. On load it narrows the friend list
 * to pinned or recent contacts, sorted pinned first and then by latest message, and selects the
 * targets already held in the view model's SelectedForwardTo. Typing in the filter box searches by
 * nickname or remark, and clearing the box brings back the load-time rule. Selection changes made
 * by the user are mirrored into SelectedForwardTo, while IsFiltering keeps changes caused by
 * filtering out. A messenger message lets other code deselect a target.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.ViewModels;
using MiriNo.ViewModels.Pages;
using MiriNo.Views.UserControls;
using Wpf.Ui.Controls;
using TextBox = Wpf.Ui.Controls.TextBox;

namespace MiriNo.Views.Controls;

/// <summary>
/// ForwardContentDialog.xaml 的交互逻辑
/// </summary>
public partial class ForwardContentDialog : ContentDialog
{
    public ForwardContentDialog(ContentPresenter contentPresenter)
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
        // Deselecting here raises SelectionChanged, which also removes the friend from
        // SelectedForwardTo.
        WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, Friend>>(this, (r, m) =>
        {
            switch (m.Type)
            {
                case MessengerTypeEnum.RemoveSelectedForwardTo:
                    this.FriendListLV.SelectedItems.Remove(m.Value);
                    break;
            }
        });
    }

    public bool IsFiltering { get; set; }

    #region 初始加载并还原选择好友
    private void forwardContentDialog_Loaded(object sender, System.Windows.RoutedEventArgs e)
    {
        IsFiltering = true;
        //根据输入对View进行刷新
        var collection = System.Windows.Data.CollectionViewSource.GetDefaultView(this.FriendListLV.ItemsSource);
        if (collection != null)
        {
            collection.Filter = new Predicate<object>(obj =>
            {
                // Five days before now, converted with TimeHelper.DatetimeToStamp so it can be
                // compared with LastMsgTime. It is computed again for each item the view tests.
                double timeLimit = TimeHelper.DatetimeToStamp(DateTime.Now.AddDays(-5), false);
                if (obj is Friend r)
                {
                    // A friend is kept if its status is 2 or 17 and it is pinned (TopTime not 0),
                    // whatever the message time. It is also kept if its status is 2 or 17, it is
                    // unpinned, its last message is newer than the limit, and its content does not
                    // contain the 【群发】 marker. A friend with status 2, TopTime 0 and a last
                    // message six days old is hidden.
                    if ((r.TopTime != 0 && (r.Status == 2 || r.Status == 17))
                        || (r.TopTime == 0 && (r.Status == 2 || r.Status == 17) && r.LastMsgTime > timeLimit && r.Content?.Contains("【群发】") != true)) //由于转发时会产生发送时间，因而5天范围仅控制最后消息在5天以内的好友（排出未进行任何对话的好友）。
                    {
                        return true;
                    }
                }
                return false;
            });

            // Pinned friends come first, ordered by TopTime, and ties are ordered by the most
            // recent LastMsgTime.
            collection.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(Friend.TopTime), System.ComponentModel.ListSortDirection.Descending));
            collection.SortDescriptions.Add(new System.ComponentModel.SortDescription(nameof(Friend.LastMsgTime), System.ComponentModel.ListSortDirection.Descending));
        }

        //还原选项
        foreach (var friend in (this.DataContext as ChatBoxVM).SelectedForwardTo)
        {
            this.FriendListLV.SelectedItems.Add(friend);
        }

        IsFiltering = false;
    }
    #endregion

    #region 筛选
    private void FilterTB_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
        IsFiltering = true;

        //根据输入对View进行刷新
        var collection = System.Windows.Data.CollectionViewSource.GetDefaultView(this.FriendListLV.ItemsSource);
        if (collection != null)
        {
            collection.Filter = new Predicate<object>(obj =>
            {
                if (obj is Friend r)
                {
                    double timeLimit = TimeHelper.DatetimeToStamp(DateTime.Now.AddDays(-5), false);
                    // An empty or blank box brings back the load-time rule. Any text instead
                    // searches every friend, regardless of status or message time.
                    if (string.IsNullOrWhiteSpace(FilterTB.Text))
                    {
                        if ((r.TopTime != 0 && (r.Status == 2 || r.Status == 17))
                        || (r.TopTime == 0 && (r.Status == 2 || r.Status == 17) && r.LastMsgTime > timeLimit && r.Content?.Contains("【群发】") != true)) //由于转发时会产生发送时间，因而5天范围仅控制最后消息在5天以内的好友（排出未进行任何对话的好友）。
                        {
                            return true;
                        }
                        return false;
                    }
                    else if (RemarkSearchingTB.IsChecked == true)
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
        foreach (var friend in (this.DataContext as ChatBoxVM).SelectedForwardTo)
        {
            // Applies the stored targets again after the filter has changed which friends are
            // visible.
            this.FriendListLV.SelectedItems.Add(friend);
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

        ChatBoxVM vm = this.DataContext as ChatBoxVM;
        // Only the first added item, or else the first removed one, is applied to
        // SelectedForwardTo.
        if (e.AddedItems.Count > 0)
        {
            Friend f = e.AddedItems[0] as Friend;
            vm.SelectedForwardTo.Add(f);
        }
        else if (e.RemovedItems.Count > 0)
        {
            Friend f = e.RemovedItems[0] as Friend;
            vm.SelectedForwardTo.Remove(f);
        }
    }
    #endregion

    private void RemarkSearchingTB_Click(object sender, System.Windows.RoutedEventArgs e)
    {
        FilterTB_TextChanged(null, null);
    }
}
