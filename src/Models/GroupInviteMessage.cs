namespace MiriNo.Models
{
    /// <summary>
    /// 待群主确认的入群邀请
    /// </summary>
    public class GroupInviteMessage
    {
        /// <summary>
        /// 邀请人
        /// </summary>
        public string InviterName { get; set; }
        /// <summary>
        /// 被邀请的人
        /// </summary>
        public List<RoomMember> Members { get; set; }
    }
}
