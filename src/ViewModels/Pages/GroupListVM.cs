/*
 * Lists the groups the user has joined and lets the user create a group, search public groups and
 * join one. Each room that comes back from the server goes through Saved, which stores it locally
 * and maps it to a Friend list item. GroupList changes in two ways: it is replaced when LoadAsync
 * runs, and it is edited by messenger messages. GroupInvitation adds a group and LeaveGroup
 * removes it. After creating or joining a group, this VM broadcasts GroupInvitation, so its own
 * list updates through the same handler as groups added elsewhere. Picking a group hands it to
 * ChatListVM and then clears the selection.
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
    /// 群列表VM：我加入的群、建群、搜索与加入公开群
    /// </summary>
    public partial class GroupListVM : ObservableObject, INavigationAware
    {
        /// <summary>
        /// All services are resolved from the provider once, in the constructor.
        /// </summary>
        private readonly GroupListService _groupListService;
        private readonly ChatBoxService _chatBoxService;
        private readonly ShiKuManager _shiKuManager;
        private readonly IMapper _mapper;
        private readonly IContentDialogService _contentDialogService;
        private readonly ISnackbarService _snackbarService;

        [ObservableProperty]
        private ObservableCollection<Friend> groupList = [];
        /// <summary>
        /// 点选的群，选中即打开其聊天
        /// </summary>
        [ObservableProperty]
        private Friend selectedGroup;
        /// <summary>
        /// 建群时已选的好友
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<Friend> selectedFriends = [];
        /// <summary>
        /// Bound to the search box; SearchRoom sends it unchanged as the room name.
        /// </summary>
        [ObservableProperty]
        private string searchGroupName;
        /// <summary>
        /// Results of the last SearchRoom; they are emptied each time the search dialog opens.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<RequestRoomResult> searchGroupResults = [];

        public GroupListVM(IServiceProvider provider)
        {
            _groupListService = provider.GetRequiredService<GroupListService>();
            _chatBoxService = provider.GetRequiredService<ChatBoxService>();
            _shiKuManager = provider.GetRequiredService<ShiKuManager>();
            _mapper = provider.GetRequiredService<IMapper>();
            _contentDialogService = provider.GetRequiredService<IContentDialogService>();
            _snackbarService = provider.GetRequiredService<ISnackbarService>();
            // 建群、入群或被邀请入群时加入列表，退群或群解散时移除
            WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, Friend>>(this, (r, m) =>
            {
                // The duplicate check by UserId runs on the sender's thread, before the add is
                // dispatched. So a group that is already listed, for example from LoadAsync, is
                // not added a second time. Removal finds the listed instance by UserId, because
                // the message carries a different object.
                if (m.Type == MessengerTypeEnum.GroupInvitation && !GroupList.Any(g => g.UserId == m.Value.UserId))
                    DispatcherHelper.UpdateOnUIThread(() => GroupList.Add(m.Value));
                else if (m.Type == MessengerTypeEnum.LeaveGroup && GroupList.FirstOrDefault(g => g.UserId == m.Value.UserId) is { } group)
                    DispatcherHelper.UpdateOnUIThread(() => GroupList.Remove(group));
            });
        }

        /// <summary>
        /// Runs without awaiting, so every navigation to the page reloads the whole list from the
        /// server.
        /// </summary>
        public void OnNavigatedTo() => _ = LoadAsync();

        public void OnNavigatedFrom()
        {
        }

        /// <summary>
        /// 从服务器加载我加入的群
        /// </summary>
        public async Task LoadAsync()
        {
            var res = await _groupListService.RequestRoomList(new ApiRequest());
            // The collection is replaced rather than cleared, so the GroupList change is raised
            // for the binding. On failure the previous list stays.
            if (Succeeded(res)) GroupList = [.. res.data.Select(Saved)];
        }

        /// <summary>
        /// 存入本地并转为列表项
        /// </summary>
        private Friend Saved(RequestRoomResult room) => _mapper.Map<Friend>(_groupListService.SaveGroup(room));

        /// <summary>
        /// Every server reply passes this check before its data is read.
        /// </summary>
        private bool Succeeded(ApiResponse? res) => _snackbarService.IsOk(res);

        /// <summary>
        /// This VM is itself registered for this message, so the group reaches GroupList through
        /// the constructor's handler, which skips it if already present.
        /// </summary>
        private static void Joined(Friend group) =>
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, Friend>(MessengerTypeEnum.GroupInvitation, group));

        /// <summary>
        /// 转到聊天列表打开该群的聊天
        /// </summary>
        partial void OnSelectedGroupChanged(Friend value)
        {
            // Setting SelectedGroup to null below calls this method again with null, and this
            // check ends that call.
            if (value == null) return;
            App.GetService<ChatListVM>()!.OpenChat(value);
            // Clearing the selection lets the same group be clicked again to reopen its chat.
            SelectedGroup = null;
        }

        /// <summary>
        /// 建群：对话框校验群名、描述与成员后，服务器建群，再以群消息通知成员
        /// </summary>
        [RelayCommand]
        private async Task CreateGroup()
        {
            // The dialog's DataContext is this VM and it fills SelectedFriends, so the previous
            // dialog's picks are cleared first.
            SelectedFriends.Clear();
            var dialog = new CreateGroupContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this, Title = "创建群聊", PrimaryButtonText = "创建", CloseButtonText = "取消" };
            dialog.FriendListLV.ItemsSource = _mapper.Map<List<Friend>>(_chatBoxService.GetAllListByGroup());
            // Cancelling sends nothing to the server.
            if (await dialog.ShowAsync() != ContentDialogResult.Primary) return;
            // The jid is a new GUID in "N" form, which is 32 hex digits without hyphens. Member
            // ids are joined with commas: two friends give "a,b", and none gives an empty string.
            var res = await _groupListService.RequestCreateRoom(new RequestCreateRoomModel
            {
                jid = Guid.NewGuid().ToString("N"),
                name = dialog.GroupNameTB.Text,
                desc = dialog.GroupDescriptionTB.Text,
                text = string.Join(",", SelectedFriends.Select(f => f.UserId)),
            });
            // On failure nothing is saved or sent.
            if (!Succeeded(res)) return;
            var group = Saved(res.data);
            // The creation notice goes to the group itself, so members get a group message
            // carrying the creator's nickname.
            await _shiKuManager.SendMessage(new MessageEntity { type = kWCMessageType.RoomInvite, isGroup = 1, toUserId = group.UserId, toUserName = group.NickName, content = $"{Applicate.MyAccount.nickname} 创建了群聊" });
            Joined(group);
        }

        /// <summary>
        /// 移除已选好友：对话框取消该行选中，再从 SelectedFriends 移除
        /// </summary>
        [RelayCommand]
        private void RemoveSelectedFriend(Friend friend) =>
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, Friend>(MessengerTypeEnum.RemoveSelectedFriend, friend));

        [RelayCommand]
        private async Task SearchGroup()
        {
            // Old results are cleared before the dialog opens. The dialog binds to this VM's
            // search text, results and commands.
            SearchGroupResults.Clear();
            await new SearchGroupContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this }.ShowAsync();
        }

        /// <summary>
        /// 按群名搜索公开群
        /// </summary>
        [RelayCommand]
        private async Task SearchRoom()
        {
            var res = await _groupListService.RequestSearchRoom(new RequestSearchRoomModel { name = SearchGroupName });
            // Results are replaced only on success.
            if (Succeeded(res)) SearchGroupResults = [.. res.data];
        }

        [RelayCommand]
        private async Task JoinGroup(RequestRoomResult room)
        {
            // The room's jid is sent as roomId, and the room the server returns is saved and
            // broadcast.
            var res = await _groupListService.RequestJoinRoom(new RequestJoinRoomModel { roomId = room.jid });
            if (Succeeded(res)) Joined(Saved(res.data));
        }
    }
}
