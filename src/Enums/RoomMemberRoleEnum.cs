namespace MiriNo.Enums
{
    /// <summary>
    /// 群成员角色，与 RoomMember.Role 的数值相同
    /// </summary>
    public enum RoomMemberRoleEnum
    {
        Owner = 1,
        Admin = 2,
        Member = 3,
        Invisible = 4,
    }
}
