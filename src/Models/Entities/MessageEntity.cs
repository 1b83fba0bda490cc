/*
 * Represents one chat message, stored in its conversation's own table and also used as the message
 * body on the IM connection. The conversation, and so the table, is worked out per message from
 * the logged-in user's id, and the computed members are excluded from storage by IsIgnore.
 */
using SqlSugar;

namespace MiriNo.Models.Entities
{
    /// <summary>
    /// 聊天消息，每个会话一张表（TableName），也是 IM 连接上收发的消息体
    /// </summary>
    public class MessageEntity
    {
        /// <summary>
        /// messageId is the primary key within each conversation table.
        /// </summary>
        [SugarColumn(IsPrimaryKey = true)]
        public string messageId { get; set; }
        public kWCMessageType type { get; set; }
        public string content { get; set; }
        public string fileName { get; set; }
        public int isUpload { get; set; }
        /// <summary>
        /// 发送时间（Unix 秒）
        /// </summary>
        public double timeSend { get; set; }
        /// <summary>
        /// 发送者
        /// </summary>
        public string fromUserId { get; set; }
        public string fromUserName { get; set; }
        public string toUserId { get; set; }
        public string toUserName { get; set; }
        /// <summary>
        /// 会话两端；表名取其中不是自己的一方（ChatJid）
        /// </summary>
        public string FromId { get; set; }
        public string ToId { get; set; }
        public int isGroup { get; set; }
        /// <summary>
        /// 群事件的对象（入群邀请确认：GroupInviteMessage 的 JSON）
        /// </summary>
        public string objectId { get; set; }
        public int isRead { get; set; }
        public int isSend { get; set; }
        /// <summary>
        /// 阅后即焚
        /// </summary>
        public int isReadDel { get; set; }
        /// <summary>
        /// 已读人数
        /// </summary>
        public int readPersons { get; set; }

        /// <summary>
        /// 会话免打扰（不存库）
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public int Nodisturb { get; set; }
        /// <summary>
        /// Null when no account is logged in; ChatJid then falls through to FromId.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string myUserId => Applicate.MyAccount?.userId;
        /// <summary>
        /// 会话对方的 id
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string ChatJid => myUserId == FromId ? ToId : FromId;
        [SugarColumn(IsIgnore = true)]
        public string Prefex => "msg_";
        /// <summary>
        /// Example: logged in as 1001, a message with FromId 1001 and ToId 2002 has ChatJid 2002
        /// and table msg_2002, and the reply with FromId 2002 lands in the same table; a null
        /// ChatJid gives msg_Null.
        /// </summary>
        [SugarColumn(IsIgnore = true)]
        public string TableName => Prefex + (ChatJid ?? "Null");
    }
}
