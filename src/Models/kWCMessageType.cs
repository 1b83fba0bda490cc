/*
 * Integer codes stored in MessageEntity.type and Message.Type. The gaps between values are part of
 * the numbering, so existing values must not be renumbered.
 */
namespace MiriNo.Models
{
    /// <summary>
    /// 消息类型：小于 100 为聊天中可见的消息，100 及以上为信令（MessageRepo.IsVisibleMsg 默认隐藏），
    /// 500 起为好友通知，数值与服务器新朋友列表的 type 相同
    /// </summary>
    public enum kWCMessageType
    {
        kWCMessageTypeNone = 0,
        Text = 1,
        Image = 2,
        Gif = 3,
        Video = 4,
        Reply = 5,
        History = 6,
        RedPacket = 7,
        TRANSFER = 8,
        File = 9,
        Remind = 10,
        /// <summary>
        /// FriendRepo.ToLastContentTip shows this as a recall phrase instead of the content.
        /// </summary>
        Withdraw = 11,
        RoomIsVerify = 12,
        /// <summary>
        /// 邀请入群（群消息，被邀请的人也收到）
        /// </summary>
        RoomInvite = 13,
        /// <summary>
        /// Call cancel and end records sit below 100 and show as call tags in the chat list.
        /// </summary>
        AudioChatCancel = 20,
        AudioChatEnd = 21,
        VideoChatCancel = 22,
        VideoChatEnd = 23,
        IsRead = 100,
        Typing = 101,
        AudioChatAsk = 110,
        AudioChatReady = 111,
        AudioChatAccept = 112,
        VideoChatAsk = 120,
        VideoChatReady = 121,
        VideoChatAccept = 122,
        AudioMeetingInvite = 130,
        VideoMeetingInvite = 131,
        TYPE_SECURE_LOST_KEY = 140,
        /// <summary>
        /// 群被解散（信令，成员收到后删除本地的群）
        /// </summary>
        RoomDissolve = 150,
        /// <summary>
        /// VerifingFriend.Type takes these friend-notice codes.
        /// </summary>
        FriendRequest = 500,
        RequestAgree = 501,
        RequestRefuse = 502,
        DeleteFriend = 505,
        BlackFriend = 507,
        RequestFriendDirectly = 508,
        CancelBlackFriend = 509,
        PhoneContactToFriend = 510,
    }
}
