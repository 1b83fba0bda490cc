/*
 * Defines the contract for stored group members, each identified by the pair RoomId and UserId.
 */
using MiriNo.Models.Entities;

namespace MiriNo.Repositories
{
    /// <summary>
    /// 本地群成员
    /// </summary>
    public interface IRoomMemberRepo
    {
        int InsertOrUpdate(RoomMemberEntity entity);
        RoomMemberEntity GetRoomMember(RoomMemberEntity entity);
        int UpdateMemberNickname(RoomMemberEntity entity);
        int UpdateRole(RoomMemberEntity entity);
    }
}
