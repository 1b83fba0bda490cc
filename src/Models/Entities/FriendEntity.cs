/*
 * Holds one row per friend or group in the logged-in user's database, keyed by UserId; FriendRepo
 * writes it. Server profile columns are refreshed by InsertOrUpdate, while last message, unread
 * count and group settings are written by separate single-column updates.
 */
using SqlSugar;

namespace MiriNo.Models.Entities
{
    /// <summary>
    /// 本地好友与群（IsGroup = 1）列表，兼作聊天列表：最后一条消息、未读数与群设置
    /// </summary>
    public class FriendEntity
    {
        [SugarColumn(IsPrimaryKey = true)]
        public string UserId { get; set; }
        public string NickName { get; set; }
        /// <summary>
        /// When non-empty, this overrides NickName in Friend.ShowName.
        /// </summary>
        public string RemarkName { get; set; }
        public int IsGroup { get; set; }
        /// <summary>
        /// 好友状态（同服务器）
        /// </summary>
        public int Status { get; set; }
        /// <summary>
        /// 置顶时间，0 为未置顶
        /// </summary>
        public long TopTime { get; set; }
        /// <summary>
        /// 最后一条消息及其前缀（发送者名）
        /// </summary>
        public string Content { get; set; }
        public string lastContentPrefix { get; set; }
        public double LastMsgTime { get; set; }
        /// <summary>
        /// 未读消息数
        /// </summary>
        public int MsgNum { get; set; }
        /// <summary>
        /// Written only by FriendRepo.UpdateNodisturb; MessageEntity has an unstored field of the
        /// same name.
        /// </summary>
        public int Nodisturb { get; set; }
        /// <summary>
        /// 好友描述
        /// </summary>
        public string Describe { get; set; }
        /// <summary>
        /// 群描述与群设置
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// These group-setting columns are each written on their own by a FriendRepo update method,
        /// and InsertOrUpdate leaves them untouched on an existing row.
        /// </summary>
        public int ClearMessageState { get; set; }
        public int ShowRead { get; set; }
        public int AllowInviteFriend { get; set; }
        public int ShowMember { get; set; }
        public int AllowConference { get; set; }
        public int AllowUploadFile { get; set; }
        public int IsNeedVerify { get; set; }
        public int AllowSpeakCourse { get; set; }
        public int AllowSendCard { get; set; }
    }
}
