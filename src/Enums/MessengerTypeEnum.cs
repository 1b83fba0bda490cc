/*
 * Kinds of messages passed between views and view models through WeakReferenceMessenger, each
 * labeled by a Description that GetDescription returns. Values are implicit and numbered from zero
 * in declared order, so inserting a member shifts every later number.
 */
using System.ComponentModel;

namespace MiriNo.Enums
{
    /// <summary>
    /// 界面之间 WeakReferenceMessenger 消息的种类
    /// </summary>
    public enum MessengerTypeEnum
    {
        [Description("成为好友")] BecomeFriend,
        [Description("删除好友")] DeleteFriend,
        /// <summary>
        /// ShiKuManager sends this on incoming delete-friend or blacklist messages.
        /// </summary>
        [Description("被对方删除")] DeleteFriendByOthers,
        [Description("修改好友备注")] UpdateFriendRemarkName,
        [Description("好友详情")] FriendDetailData,
        [Description("新的朋友(主动)")] UpdateNewFriends,
        [Description("新的朋友(被动)")] UpdateNewFriendsVerifyMessage,
        [Description("群邀请")] GroupInvitation,
        /// <summary>
        /// ShiKuManager also sends this when a received message dissolves a group.
        /// </summary>
        [Description("退出群")] LeaveGroup,
        [Description("用户更换头像")] UserChangeAvatar,
        [Description("窗口大小改变")] WindowResize,
        [Description("关闭群成员对话框")] CloseGroupMemberContentDialog,
        [Description("移除已选好友")] RemoveSelectedFriend,
        [Description("移除已选群成员")] RemoveSelectedAddMember,
        [Description("移除已选转发对象")] RemoveSelectedForwardTo,
        [Description("刷新群发好友列表")] RefreshMultiSendFriendList,
        [Description("群发记录角标")] MultiSendRecordBadge,
        [Description("红包详情")] RedEnvelopeDetail,
        [Description("红包领取记录加载完成")] RedEnvelopeReceiveRecordsScrollLoadDone,
        [Description("红包发送记录加载完成")] RedEnvelopeSendRecordsScrollLoadDone,
        [Description("停止红包领取记录滚动加载")] DisableRedEnvelopeReceiveRecordsScrollLoad,
        [Description("停止红包发送记录滚动加载")] DisableRedEnvelopeSendRecordsScrollLoad,
        [Description("暂停红包领取记录滚动事件")] PauseRedEnvelopeReceiveRecordsScrollChangedEvent,
        [Description("暂停红包发送记录滚动事件")] PauseRedEnvelopeSendRecordsScrollChangedEvent,
        /// <summary>
        /// ShiKuManager sends this for every incoming message, withdrawals and dissolutions
        /// included, before any more specific kind.
        /// </summary>
        [Description("收到消息")] ReceiveMessage,
        [Description("刷新聊天列表")] RefreshChatList,
    }
}
