namespace MiriNo.Models
{
    /// <summary>
    /// 新的朋友列表中的一行
    /// </summary>
    public class VerifingFriend : Friend
    {
        public string StatusTag { get; set; }
        /// <summary>
        /// -4 待我验证 -3 等待对方验证 -1 我已删除/拉黑 0 被删除/拉黑 1 已添加 5 对方已回话
        /// </summary>
        public int VerifyStatus { get; set; }
        public int IsNeedVerify { get; set; }
        /// <summary>
        /// 通知类型（500-510，同 kWCMessageType）
        /// </summary>
        public int Type { get; set; }
    }
}
