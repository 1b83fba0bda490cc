namespace MiriNo.Models.Entities
{
    /// <summary>
    /// 本地群成员：某群（RoomId）中某用户的群昵称与角色
    /// </summary>
    public class RoomMemberEntity
    {
        public string RoomId { get; set; }
        public string UserId { get; set; }
        /// <summary>
        /// 群昵称（群名片）
        /// </summary>
        public string NickName { get; set; }
        /// <summary>
        /// 1 群主 2 管理员 3 成员 4 隐身人
        /// </summary>
        public int Role { get; set; }
    }
}
