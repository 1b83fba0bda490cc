namespace MiriNo.Models
{
    /// <summary>
    /// 群成员
    /// </summary>
    public class RoomMember
    {
        public string UserId { get; set; }
        public string NickName { get; set; }
        /// <summary>
        /// 群名片
        /// </summary>
        public string CardName { get; set; }
        public string ShowName => string.IsNullOrEmpty(CardName) ? NickName : CardName;
        /// <summary>
        /// 1 群主 2 管理员 3 成员 4 隐身人（RoomMemberRoleEnum）
        /// </summary>
        public int Role { get; set; }
        /// <summary>
        /// 禁言截止时间（秒），晚于现在即在禁言中
        /// </summary>
        public long TalkTime { get; set; }
        public bool IsBanned => TalkTime > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    }
}
