/*
 * Stores one row per user in the new-friends list, with VerifyStatus tracking where the request
 * stands; VerifingFriend carries the same fields for display.
 */
using SqlSugar;

namespace MiriNo.Models.Entities
{
    /// <summary>
    /// 新的朋友列表中的一行（每个用户一行）
    /// </summary>
    public class VerifingFriendEntity
    {
        /// <summary>
        /// As the primary key, UserId keeps the table to at most one row per user.
        /// </summary>
        [SugarColumn(IsPrimaryKey = true)]
        public string UserId { get; set; }
        public string NickName { get; set; }
        public string Content { get; set; }
        public string StatusTag { get; set; }
        /// <summary>
        /// -4 待我验证 -3 等待对方验证 -1 我已删除/拉黑 0 被删除/拉黑 1 已添加 5 对方已回话
        /// </summary>
        public int VerifyStatus { get; set; }
        public int IsNeedVerify { get; set; }
        public int Type { get; set; }
        public double LastMsgTime { get; set; }
    }
}
