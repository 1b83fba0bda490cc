/*
 * Drives the friend-list page: a tree of friend groups built from the server's friend and group
 * lists, menu actions on the selected friend, user search and adding, and creating, renaming,
 * reordering, moving and deleting groups. Server calls go through FriendListService. Successful
 * friendship changes also send a chat message of the matching type through ShiKuManager and
 * broadcast on WeakReferenceMessenger. Dialogs use this view model as their data context: each
 * command sets the bound properties before showing a dialog and reads them after it closes. Group
 * changes reload the whole tree from the server.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Models.Entities;
using MiriNo.Services;
using MiriNo.Views.Controls;
using System.Collections.ObjectModel;
using Wpf.Ui;
using Wpf.Ui.Controls;

namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// 好友列表VM：分组树、好友菜单、加好友与分组管理
    /// </summary>
    public partial class FriendListVM : ObservableObject
    {
        private readonly FriendListService _friendListService;
        private readonly ChatBoxService _chatBoxService;
        /// <summary>
        /// Sends the notification messages built in Notice.
        /// </summary>
        private readonly ShiKuManager _shiKuManager;
        private readonly IMapper _mapper;
        private readonly IContentDialogService _contentDialogService;
        private readonly ISnackbarService _snackbarService;

        /// <summary>
        /// LoadAsync replaces this whole collection; its first entry is the default group, which
        /// has no GroupId.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<FriendGroup> friendGroups = [];
        /// <summary>
        /// 树中选中的分组（FriendGroup）或好友（FriendInGroup），由页面的 SelectedItemChanged 传入
        /// </summary>
        [ObservableProperty]
        private object selectedItem;
        /// <summary>
        /// Search text bound to the add-friend dialog; it is cleared each time the dialog opens.
        /// </summary>
        [ObservableProperty]
        private string friendAccount;
        [ObservableProperty]
        private ObservableCollection<SearchFriendResult> searchFriendResults = [];
        /// <summary>
        /// Set inside the add-friend dialog and read after the dialog closes with the primary
        /// button.
        /// </summary>
        [ObservableProperty]
        private SearchFriendResult selectedSearchFriend;
        /// <summary>
        /// Shared by the create and rename dialogs; SaveFriendGroup sets it before showing either
        /// one.
        /// </summary>
        [ObservableProperty]
        private string friendGroupName;
        /// <summary>
        /// 排序与移动对话框中的分组
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<FriendGroup> orderFriendGroups = [];
        /// <summary>
        /// Used by the reorder dialog as the group to move up and by the move dialog as the target
        /// group.
        /// </summary>
        [ObservableProperty]
        private FriendGroup selectedFriendGroup;

        /// <summary>
        /// Resolves every service first, then registers for friendship changes and starts the first
        /// load.
        /// </summary>
        public FriendListVM(IServiceProvider provider)
        {
            _friendListService = provider.GetRequiredService<FriendListService>();
            _chatBoxService = provider.GetRequiredService<ChatBoxService>();
            _shiKuManager = provider.GetRequiredService<ShiKuManager>();
            _mapper = provider.GetRequiredService<IMapper>();
            _contentDialogService = provider.GetRequiredService<IContentDialogService>();
            _snackbarService = provider.GetRequiredService<ISnackbarService>();
            // 好友增减时重新加载
            WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, Friend>>(this, async (r, m) =>
            {
                // Blocking and deleting in this class also send DeleteFriend, so those actions
                // reach this handler too and the tree reloads without a separate LoadAsync call.
                if (m.Type is MessengerTypeEnum.BecomeFriend or MessengerTypeEnum.DeleteFriend or MessengerTypeEnum.DeleteFriendByOthers)
                    await LoadAsync();
            });
            // The load is not awaited, so the tree starts empty and fills once both requests
            // finish.
            LoadAsync();
        }

        /// <summary>
        /// 从服务器加载分组与好友；不在任何分组的好友放在“我的好友”（无 GroupId）
        /// </summary>
        public async Task LoadAsync()
        {
            // The two lists are requested one after the other, and RequestFriendList also writes
            // the friends to the local table.
            var friends = await _friendListService.RequestFriendList(new RequestFriendListModel());
            var groups = await _friendListService.RequestFriendGroupList(new ApiRequest());
            // If either request fails or returns another code, the current tree is kept as it is.
            if (friends?.resultCode != 1 || groups?.resultCode != 1) return;
            var all = _mapper.Map<List<FriendInGroup>>(friends.data);
            // Example: group A with ids [1,2], group B with [2] and friends 1, 2 and 3 give A =
            // {1, 2} and B = {2}. Friend 3 goes to the default group on the next line. A friend
            // listed in several groups appears under each of them.
            var tree = groups.data.Select(g => new FriendGroup { GroupId = g.groupId, GroupName = g.groupName, Friends = [.. all.Where(f => g.userIdList.Contains(f.UserId))] }).ToList();
            // The default group has no GroupId. SelectedGroup and the reorder dialog rely on that
            // to keep it out of renaming, deleting and ordering.
            tree.Insert(0, new FriendGroup { GroupName = "我的好友", Friends = [.. all.Where(f => !groups.data.Any(g => g.userIdList.Contains(f.UserId)))] });
            FriendGroups = [.. tree];
        }

        private void Warn(string msg) => _snackbarService.Warn(msg);

        /// <summary>
        /// 成功返回 true，否则提示原因
        /// </summary>
        private async Task<bool> Done(Task<ApiResponse?> call) => _snackbarService.IsOk(await call);

        /// <summary>
        /// 以本VM为数据显示对话框，点主按钮时返回 true
        /// </summary>
        private async Task<bool> Confirm(Func<ContentPresenter, ContentDialog> dialog)
        {
            // The dialog is created on the dialog host supplied by the content dialog service.
            var d = dialog(_contentDialogService.GetDialogHost());
            // Binding the dialog to this view model is what lets its fields write to
            // FriendAccount, FriendGroupName, SelectedSearchFriend and SelectedFriendGroup, which
            // are read after it closes.
            d.DataContext = this;
            // Closing the dialog any other way than with the primary button counts as cancelling.
            return await d.ShowAsync() == ContentDialogResult.Primary;
        }

        private FriendInGroup? SelectedFriend()
        {
            // When a group node is selected or nothing is selected, a warning is shown and null
            // returned, so each friend action stops early.
            if (SelectedItem is FriendInGroup friend) return friend;
            Warn("请先选择好友");
            return null;
        }

        private FriendGroup? SelectedGroup()
        {
            // The property pattern rejects the default group, whose GroupId is null.
            if (SelectedItem is FriendGroup { GroupId: not null } group) return group;
            Warn("请先选择自建的分组");
            return null;
        }

        /// <summary>
        /// Addressed to the affected user, with optional text that is empty by default.
        /// </summary>
        private Task Notice(kWCMessageType type, string userId, string nickName, string content = "") =>
            _shiKuManager.SendMessage(new MessageEntity { type = type, toUserId = userId, toUserName = nickName, content = content });

        /// <summary>
        /// Broadcasts the friend so other listeners, including this view model's own handler, can
        /// react.
        /// </summary>
        private static void Send(MessengerTypeEnum type, Friend friend) =>
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, Friend>(type, friend));

        /// <summary>
        /// 发送消息：在聊天列表中打开与该好友的聊天
        /// </summary>
        [RelayCommand]
        private void MenuChat()
        {
            if (SelectedFriend() is not { } friend) return;
            // ChatListVM is resolved from the app's services and navigates to the chat page
            // itself.
            App.GetService<ChatListVM>()!.OpenChat(friend);
        }

        /// <summary>
        /// 加入黑名单
        /// </summary>
        [RelayCommand]
        private async Task MenuBlackUser()
        {
            // The ban request is sent only when a friend is selected, and the steps below run only
            // when the server accepts it.
            if (SelectedFriend() is not { } friend || !await Done(_friendListService.RequestBanFriend(new() { toUserId = friend.UserId }))) return;
            // After the server accepts, the blocked user is notified and added to the blacklist
            // page's list. DeleteFriend is then broadcast so this tree reloads.
            await Notice(kWCMessageType.BlackFriend, friend.UserId, friend.NickName);
            App.GetService<BlackListVM>()!.BlackList.Add(friend);
            Send(MessengerTypeEnum.DeleteFriend, friend);
        }

        /// <summary>
        /// 删除好友：服务器、本地好友与聊天记录
        /// </summary>
        [RelayCommand]
        private async Task MenuDeleteFriend()
        {
            if (SelectedFriend() is not { } friend || !await Done(_friendListService.RequestDeleteFriend(new() { toUserId = friend.UserId }))) return;
            // Local cleanup follows the server delete: first the friend row, then that user's
            // messages.
            _chatBoxService.DeleteUser(new FriendEntity { UserId = friend.UserId });
            _chatBoxService.DeleteMessageByUserId(friend.UserId);
            await Notice(kWCMessageType.DeleteFriend, friend.UserId, friend.NickName);
            Send(MessengerTypeEnum.DeleteFriend, friend);
            // The chat list is refreshed because the deleted friend may still be shown there.
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum>(MessengerTypeEnum.RefreshChatList));
        }

        /// <summary>
        /// 添加好友：搜索、选择后发送请求
        /// </summary>
        [RelayCommand]
        private async Task ShowAddFriendDialog()
        {
            // Clears the previous search so the dialog opens with no text and no results.
            FriendAccount = string.Empty;
            SearchFriendResults = [];
            if (!await Confirm(host => new AddFriendsContentDialog(host))) return;
            if (SelectedSearchFriend is not { } to)
            {
                Warn("请先搜索并选择用户");
                return;
            }
            // Converted to a string once and reused for the request, the notices and the
            // broadcast.
            var userId = to.UserId.ToString();
            var res = await _friendListService.RequestAddFriend(new() { toUserId = userId });
            // 1 已成为好友（对方无需验证或对方已请求过我），2 等待对方验证
            if (res?.resultCode == 1)
            {
                // Code 1 means the friendship already exists, so a direct-friend notice is sent,
                // and BecomeFriend reloads the tree through this view model's own handler. Code 2
                // sends a friend request notice instead, and any other result shows the server
                // message.
                await Notice(kWCMessageType.RequestFriendDirectly, userId, to.Nickname);
                Send(MessengerTypeEnum.BecomeFriend, new Friend { UserId = userId, NickName = to.Nickname });
            }
            else if (res?.resultCode == 2)
                await Notice(kWCMessageType.FriendRequest, userId, to.Nickname, "请求加为好友");
            else
                Warn(res?.resultMsg ?? "响应失败");
        }

        /// <summary>
        /// 按账号搜索用户
        /// </summary>
        [RelayCommand]
        private async Task SearchFriend()
        {
            // Empty or whitespace-only input is rejected before any request is made.
            if (string.IsNullOrWhiteSpace(FriendAccount))
            {
                Warn("请输入账号");
                return;
            }
            // The trimmed text is sent in the nickname field.
            var res = await _friendListService.RequestFriendsByAccount(new() { nickname = FriendAccount.Trim() });
            // Results are replaced only on success; on failure IsOk shows the reason and the
            // previous results stay.
            if (_snackbarService.IsOk(res)) SearchFriendResults = [.. res.data];
        }

        /// <summary>
        /// 新建分组
        /// </summary>
        [RelayCommand]
        private Task CreateFriendGroup() => SaveFriendGroup(host => new CreateFriendGroupContentDialog(host), null, "");

        /// <summary>
        /// 修改分组名
        /// </summary>
        [RelayCommand]
        private async Task ChangeFriendGroupName()
        {
            // The dialog opens with the current name, and the group's id is passed so the save
            // becomes a rename.
            if (SelectedGroup() is { } group) await SaveFriendGroup(host => new ChangeFriendGroupNameContentDialog(host), group.GroupId, group.GroupName);
        }

        /// <summary>
        /// A null groupId creates a new group, and a non-null one renames the existing group.
        /// </summary>
        private async Task SaveFriendGroup(Func<ContentPresenter, ContentDialog> dialog, string? groupId, string name)
        {
            // Fills the dialog's text box before it is shown.
            FriendGroupName = name;
            if (!await Confirm(dialog)) return;
            // The name is checked after the dialog closes: a blank name only shows a warning, and
            // a successful save reloads the tree.
            if (string.IsNullOrWhiteSpace(FriendGroupName)) Warn("分组名不能为空");
            else if (await Done(_friendListService.RequestSaveOrUpdateFriendGroup(new() { groupName = FriendGroupName, groupId = groupId }))) await LoadAsync();
        }

        /// <summary>
        /// 分组排序
        /// </summary>
        [RelayCommand]
        private async Task ChangeFriendGroupOrder()
        {
            // Copies only the user's own groups into a new collection, so moving entries in the
            // dialog changes this copy and not the tree.
            OrderFriendGroups = [.. FriendGroups.Where(g => g.GroupId != null)];
            // Example: moving B up in [A, B, C] sends the ids of B, A and C joined by commas. The
            // tree reloads only if the dialog is confirmed and the server accepts the order.
            if (await Confirm(host => new ChangeFriendGroupOrderContentDialog(host))
                && await Done(_friendListService.RequestChangeFriendGroupOrder(new() { groupIds = string.Join(",", OrderFriendGroups.Select(g => g.GroupId)) })))
                await LoadAsync();
        }

        /// <summary>
        /// 选中的分组上移一位
        /// </summary>
        [RelayCommand]
        private void MoveFriendGroupUp()
        {
            // IndexOf gives -1 when nothing is selected and 0 for the top item, and both leave the
            // order unchanged.
            var i = OrderFriendGroups.IndexOf(SelectedFriendGroup);
            if (i > 0) OrderFriendGroups.Move(i, i - 1);
        }

        /// <summary>
        /// 移动好友到分组（“我的好友”即移出所有分组）
        /// </summary>
        [RelayCommand]
        private async Task MoveToFriendGroup()
        {
            if (SelectedFriend() is not { } friend) return;
            // Cleared so that the check after the dialog sees only a choice made in this dialog.
            SelectedFriendGroup = null;
            if (!await Confirm(host => new MoveToFriendGroupContentDialog(host))) return;
            // Picking the default group sends a null groupId, which the server treats as removing
            // the friend from every group.
            if (SelectedFriendGroup is null) Warn("请选择分组");
            else if (await Done(_friendListService.RequestMoveToFriendGroup(new() { toUserId = friend.UserId, groupId = SelectedFriendGroup.GroupId }))) await LoadAsync();
        }

        /// <summary>
        /// 删除分组，组内好友回到“我的好友”
        /// </summary>
        [RelayCommand]
        private async Task DeleteFriendGroup()
        {
            // SelectedGroup blocks the default group, and the tree reloads only when the server
            // confirms the delete.
            if (SelectedGroup() is { } group && await Done(_friendListService.RequestDeleteFriendGroup(new() { groupId = group.GroupId }))) await LoadAsync();
        }
    }
}
