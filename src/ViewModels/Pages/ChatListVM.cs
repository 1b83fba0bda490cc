/*
 * Shows the conversation list: friends and groups from the local table that have a last message or
 * are pinned, with pinned ones first and the rest by latest message. The list is rebuilt when a
 * message arrives and when a refresh is broadcast. The selected entry is pushed into the shared
 * ChatBoxPage's view model so the right-hand pane shows that chat. Other pages open a chat through
 * OpenChat, which navigates to this page first.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Models;
using MiriNo.Models.Entities;
using MiriNo.Repositories;
using MiriNo.Views.Pages;
using MiriNo.Views.Windows;
using System.Collections.ObjectModel;

namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// 聊天列表：有消息（或置顶）的好友与群，选中的在右侧聊天框中打开
    /// </summary>
    public partial class ChatListVM : ObservableObject
    {
        readonly IFriendRepo _friendRepo;
        readonly IMapper _mapper;

        [ObservableProperty]
        ObservableCollection<Friend> chats = [];

        /// <summary>
        /// Setting this runs OnSelectedChatChanged, which passes the chat to the chat box.
        /// </summary>
        [ObservableProperty]
        Friend selectedChat;

        /// <summary>
        /// 右侧的聊天框
        /// </summary>
        public ChatBoxPage ChatBoxPage { get; }

        public ChatListVM(IServiceProvider provider)
        {
            _friendRepo = provider.GetRequiredService<IFriendRepo>();
            _mapper = provider.GetRequiredService<IMapper>();
            // A single page instance is resolved here. Its DataContext must be a ChatBoxVM,
            // because OnSelectedChatChanged casts it to that type.
            ChatBoxPage = provider.GetRequiredService<ChatBoxPage>();
            // An incoming message changes the last-message time and unread count, so the list is
            // rebuilt. WeakReferenceMessenger holds the recipient weakly, so this registration
            // does not keep the view model alive.
            WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, MessageEntity>>(this, (r, m) =>
            {
                if (m.Type == MessengerTypeEnum.ReceiveMessage) Refresh();
            });
            WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum>>(this, (r, m) =>
            {
                if (m.Type == MessengerTypeEnum.RefreshChatList) Refresh();
            });
            // Refresh is async void, so the constructor returns before the list has been filled.
            Refresh();
        }

        /// <summary>
        /// 从本地好友表重读：置顶在前，再按最后消息时间，保留选中项
        /// </summary>
        public async void Refresh()
        {
            var list = await _friendRepo.GetFriendAndGroupList();
            var selected = SelectedChat;
            // Example: a pinned chat with TopTime 5 and no messages comes before an unpinned chat
            // with LastMsgTime 900, and among unpinned chats (TopTime 0) 900 comes before 800.
            // Rows where both values are 0 are left out.
            Chats = new(list.Where(f => f.LastMsgTime > 0 || f.TopTime > 0).OrderByDescending(f => f.TopTime).ThenByDescending(f => f.LastMsgTime).Select(f => _mapper.Map<Friend>(f)));
            // The rebuilt list holds new objects, so the selection is restored by matching UserId.
            // If that chat is no longer listed, the selection becomes null.
            if (selected != null) SelectedChat = Chats.FirstOrDefault(f => f.UserId == selected.UserId);
        }

        partial void OnSelectedChatChanged(Friend value)
        {
            var chatBox = (ChatBoxVM)ChatBoxPage.DataContext;
            // A null selection, such as after a refresh that dropped the chat, leaves the chat box
            // as it is. So does choosing the user it already shows.
            if (value != null && value.UserId != chatBox.SelectedFriend?.UserId) chatBox.SelectedFriend = value;
        }

        /// <summary>
        /// 转到聊天列表并打开与该好友或群的聊天（好友列表、群列表调用）
        /// </summary>
        public void OpenChat(Friend friend)
        {
            // Navigates first so the chat list page is on screen before the selection changes.
            App.GetService<MainWindow>()!.RootNavigation.Navigate(typeof(ChatListPage));
            // A friend not yet in the list is inserted at the top so the selection has an item to
            // point to. It stays only until the next Refresh, which keeps it only if its table row
            // has a last message or a pin time.
            if (Chats.FirstOrDefault(f => f.UserId == friend.UserId) is not { } chat) Chats.Insert(0, chat = friend);
            SelectedChat = chat;
        }
    }
}
