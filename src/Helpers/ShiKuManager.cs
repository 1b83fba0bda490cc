/*
 * Keeps one WebSocket to the message server, authorised by the access token, and exchanges
 * messages as JSON MessageEntity objects. Outgoing messages are completed, stored and announced
 * before they are sent. Incoming ones are stored, or applied as withdrawals, then broadcast
 * through WeakReferenceMessenger by kind. Store keeps a local chat row per peer or group, so the
 * last message and unread counts have a place to be recorded. Connecting needs URLDATA and
 * Access_Token set, and sending or receiving needs MyAccount.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Models;
using MiriNo.Models.Entities;
using MiriNo.Repositories;
using Newtonsoft.Json;
using System.Net.WebSockets;
using System.Text;

namespace MiriNo.Helpers
{
    /// <summary>
    /// 即时消息管理：登录后以 WebSocket 连接消息服务器，收发 MessageEntity（JSON），入库并分发
    /// </summary>
    public class ShiKuManager(IServiceProvider provider)
    {
        /// <summary>
        /// Allows one SendAsync at a time, since a ClientWebSocket accepts only one pending send.
        /// </summary>
        private readonly SemaphoreSlim _sendLock = new(1);
        private ClientWebSocket? _ws;
        /// <summary>
        /// Resolved from the container on each use rather than held.
        /// </summary>
        private IMessageRepo Repo => provider.GetRequiredService<IMessageRepo>();

        /// <summary>
        /// 连接消息服务器并开始接收（在界面线程调用时，收到的消息也在界面线程处理）
        /// </summary>
        public async Task ConnectAsync()
        {
            // Any earlier socket is closed first, so a reconnect never leaves two sockets open.
            await DisconnectAsync();
            var ws = _ws = new ClientWebSocket();
            await ws.ConnectAsync(new Uri(Applicate.URLDATA.data.imUrl + "?access_token=" + Uri.EscapeDataString(Applicate.Access_Token)), CancellationToken.None);
            // Not awaited, so the loop keeps running on the caller's synchronization context.
            _ = ReceiveLoop(ws);
        }

        /// <summary>
        /// 断开连接
        /// </summary>
        public async Task DisconnectAsync()
        {
            var ws = _ws;
            // Cleared before closing, so SendMessage stops picking up this socket.
            _ws = null;
            if (ws?.State == WebSocketState.Open)
                await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, CancellationToken.None);
            // Disposing makes the pending ReceiveAsync throw, which ends the old loop.
            ws?.Dispose();
        }

        /// <summary>
        /// 发送消息：补全发送者与时间，入库后发出
        /// </summary>
        public async Task<MessageEntity> SendMessage(MessageEntity msg)
        {
            var me = Applicate.MyAccount;
            if (string.IsNullOrEmpty(msg.messageId)) msg.messageId = Guid.NewGuid().ToString("N");
            if (string.IsNullOrEmpty(msg.fromUserId)) { msg.fromUserId = me.userId; msg.fromUserName = me.nickname; }
            // Stored in seconds with a fraction; for example, 1700000000123 ms gives
            // 1700000000.123.
            if (msg.timeSend == 0) msg.timeSend = TimeHelper.CurrentTimeMillis() / 1000.0;
            // FromId and ToId are the local keys; for an outgoing message they are this account
            // and the recipient.
            msg.FromId = me.userId;
            msg.ToId = msg.toUserId;
            // The message is stored and announced even when the socket is closed. It is sent only
            // when the socket is open, and it is returned either way.
            Store(msg);
            if (IsFriendNotice(msg))
                WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, MessageEntity>(MessengerTypeEnum.UpdateNewFriends, msg));
            if (_ws is { State: WebSocketState.Open } ws)
            {
                await _sendLock.WaitAsync();
                try { await ws.SendAsync(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(msg)), WebSocketMessageType.Text, true, CancellationToken.None); }
                finally { _sendLock.Release(); }
            }
            return msg;
        }

        private async Task ReceiveLoop(ClientWebSocket ws)
        {
            var buffer = new byte[8192];
            using var text = new MemoryStream();
            // 断开（Dispose）时 ReceiveAsync 抛出异常，循环随之结束
            while (ws.State == WebSocketState.Open)
            {
                var r = await ws.ReceiveAsync(buffer, CancellationToken.None);
                if (r.MessageType == WebSocketMessageType.Close) break;
                // A text message may arrive in several frames, which are gathered in text until
                // EndOfMessage.
                text.Write(buffer, 0, r.Count);
                if (!r.EndOfMessage) continue;
                var msg = JsonConvert.DeserializeObject<MessageEntity>(Encoding.UTF8.GetString(text.ToArray()));
                // Reset so the next message starts from empty.
                text.SetLength(0);
                if (msg != null) OnReceive(msg);
            }
        }

        /// <summary>
        /// 收到消息：入库，再按类型分发给各视图模型
        /// </summary>
        private void OnReceive(MessageEntity msg)
        {
            var me = Applicate.MyAccount.userId;
            // The local chat key is the group id (toUserId) for group messages and the sender
            // otherwise; for example, a member's post to group R is filed under R.
            msg.FromId = msg.isGroup == 1 ? msg.toUserId : msg.fromUserId;
            msg.ToId = me;
            if (msg.type == kWCMessageType.Withdraw)
            {
                // 撤回：content 为被撤回消息的 messageId，本地改为提示
                var recalled = JsonConvert.DeserializeObject<MessageEntity>(JsonConvert.SerializeObject(msg))!;
                // The copy, not msg, is rewritten: it points at the withdrawn message and carries
                // the notice text. The withdrawal itself is not stored.
                recalled.messageId = msg.content;
                recalled.content = $"{msg.fromUserName} 撤回了一条消息";
                Repo.UpdateChangeTip(recalled);
                // Updates the chat list preview with the notice and the withdrawal's time.
                provider.GetRequiredService<IFriendRepo>().UpdateLastContent(recalled.content, string.Empty, msg.timeSend, msg.FromId);
            }
            else Store(msg);
            // Local group rows and history are removed before LeaveGroup is broadcast.
            if (msg.type == kWCMessageType.RoomDissolve) OnRoomDissolved(msg.FromId);
            var messenger = WeakReferenceMessenger.Default;
            messenger.Send(new MessengerType<MessengerTypeEnum, MessageEntity>(MessengerTypeEnum.ReceiveMessage, msg));
            if (IsFriendNotice(msg))
                messenger.Send(new MessengerType<MessengerTypeEnum, MessageEntity>(MessengerTypeEnum.UpdateNewFriendsVerifyMessage, msg));
            // For groups the payload carries the group id and name; otherwise it carries the
            // sender's.
            var friend = new Friend { UserId = msg.FromId, NickName = msg.isGroup == 1 ? msg.toUserName : msg.fromUserName, IsGroup = msg.isGroup };
            // Only these types raise a friend or group event. Others give null, and nothing more
            // is sent.
            MessengerTypeEnum? type = msg.type switch
            {
                kWCMessageType.RequestAgree or kWCMessageType.RequestFriendDirectly => MessengerTypeEnum.BecomeFriend,
                kWCMessageType.DeleteFriend or kWCMessageType.BlackFriend => MessengerTypeEnum.DeleteFriendByOthers,
                kWCMessageType.RoomInvite => MessengerTypeEnum.GroupInvitation,
                kWCMessageType.RoomDissolve => MessengerTypeEnum.LeaveGroup,
                _ => null
            };
            if (type != null)
                messenger.Send(new MessengerType<MessengerTypeEnum, Friend>(type.Value, friend));
        }

        private void Store(MessageEntity msg)
        {
            // Messages the repository deems invisible are not stored and create no chat row.
            if (!Repo.IsVisibleMsg(msg)) return;
            // 聊天对象（好友或群）本地还没有时先建一行，最后消息与未读数才有处可记
            var friends = provider.GetRequiredService<IFriendRepo>();
            var mine = msg.FromId == Applicate.MyAccount.userId;
            var chatId = mine ? msg.ToId : msg.FromId;
            if (friends.GetByUserId(chatId) == null)
                friends.InsertOrUpdate(new FriendEntity { UserId = chatId, NickName = mine || msg.isGroup == 1 ? msg.toUserName : msg.fromUserName, IsGroup = msg.isGroup });
            Repo.InsertData(msg);
            Repo.UpdateLastSend(msg);
        }

        /// <summary>
        /// Relies on enum order: every type numbered at or above FriendRequest counts as a friend
        /// notice.
        /// </summary>
        private static bool IsFriendNotice(MessageEntity msg) => msg.type >= kWCMessageType.FriendRequest;

        /// <summary>
        /// Builds a minimal message, and SendMessage fills in the id, sender and time.
        /// </summary>
        private Task<MessageEntity> SendTo(kWCMessageType type, FriendEntity to, string content = "") =>
            SendMessage(new MessageEntity { type = type, toUserId = to.UserId, toUserName = to.NickName, content = content });

        /// <summary>
        /// 通过好友验证
        /// </summary>
        public Task<MessageEntity> SendAgreeFriendMsg(FriendEntity to) => SendTo(kWCMessageType.RequestAgree, to);

        /// <summary>
        /// 回复好友验证
        /// </summary>
        public Task<MessageEntity> SendAnswerBack(string text, FriendEntity to) => SendTo(kWCMessageType.RequestRefuse, to, text);

        /// <summary>
        /// 取消拉黑
        /// </summary>
        public Task<MessageEntity> SendCancelBlockFriendMsg(FriendEntity to) => SendTo(kWCMessageType.CancelBlackFriend, to);

        /// <summary>
        /// 领取红包后通知发红包的人
        /// </summary>
        public Task<MessageEntity> ReceivedRedPack(FriendEntity sender, string myNickname) =>
            SendTo(kWCMessageType.Remind, sender, $"{myNickname}领取了{sender.NickName}的红包");

        #region 群管理
        /// <summary>
        /// 群被解散：删除本地的群与聊天记录
        /// </summary>
        private void OnRoomDissolved(string roomId)
        {
            // Entities carrying only the id serve as delete keys.
            provider.GetRequiredService<IFriendRepo>().DeleteByUserId(new FriendEntity { UserId = roomId });
            Repo.DeleteTable(new MessageEntity { FromId = roomId });
        }
        #endregion
    }
}
