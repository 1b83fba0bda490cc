/*
 * Keeps group members in the logged-in user's database. RoomMemberEntity declares no primary key,
 * so every query and update filters on RoomId and UserId together. Saving replaces a member's row,
 * and the update methods change a single column.
 */
using MiriNo.Models;
using MiriNo.Models.Entities;
using SqlSugar;

namespace MiriNo.Repositories
{
    /// <inheritdoc />
    public class RoomMemberRepo : IRoomMemberRepo
    {
        /// <summary>
        /// 当前用户的库，群成员表不存在时先建表
        /// </summary>
        private static SqlSugarClient Db => DBSetting.SQLiteDBContext.WithTable<RoomMemberEntity>();

        /// <summary>
        /// 保存成员（同群同用户只留一行）
        /// </summary>
        public int InsertOrUpdate(RoomMemberEntity entity)
        {
            var db = Db;
            // Deleting first keeps one row per room and user when a member is saved again, since
            // no key enforces uniqueness.
            db.Deleteable<RoomMemberEntity>().Where(m => m.RoomId == entity.RoomId && m.UserId == entity.UserId).ExecuteCommand();
            // Returns the inserted row count.
            return db.Insertable(entity).ExecuteCommand();
        }

        /// <summary>
        /// 按群与用户取成员，没有时为 null
        /// </summary>
        public RoomMemberEntity GetRoomMember(RoomMemberEntity entity)
            => Db.Queryable<RoomMemberEntity>().Single(m => m.RoomId == entity.RoomId && m.UserId == entity.UserId);

        /// <summary>
        /// Returns 0 and inserts nothing when the member has no row; UpdateRole behaves the same
        /// way.
        /// </summary>
        public int UpdateMemberNickname(RoomMemberEntity entity)
            => Db.Updateable<RoomMemberEntity>().SetColumns(it => new RoomMemberEntity { NickName = entity.NickName })
                .Where(m => m.RoomId == entity.RoomId && m.UserId == entity.UserId).ExecuteCommand();

        public int UpdateRole(RoomMemberEntity entity)
            => Db.Updateable<RoomMemberEntity>().SetColumns(it => new RoomMemberEntity { Role = entity.Role })
                .Where(m => m.RoomId == entity.RoomId && m.UserId == entity.UserId).ExecuteCommand();
    }
}
