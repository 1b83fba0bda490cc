/*
 * Keeps the local new-friends records in SQLite and maps them to and from the VerifingFriend model
 * with AutoMapper. Every database access goes through the Db property, which first runs table
 * setup for VerifingFriendEntity. The server calls are forwarded to FriendListService unchanged.
 */
using AutoMapper;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Models.Entities;
using MiriNo.Repositories;
using SqlSugar;

namespace MiriNo.Services
{
    /// <summary>
    /// 新的朋友：本地记录（每个用户一行），服务器请求交给 FriendListService
    /// </summary>
    public class NewFriendsServices
    {
        private readonly FriendListService _friendListService;
        private readonly IFriendRepo _friendRepo;
        private readonly IMapper _mapper;

        public NewFriendsServices(IServiceProvider provider)
        {
            _friendListService = provider.GetRequiredService<FriendListService>();
            _friendRepo = provider.GetRequiredService<IFriendRepo>();
            _mapper = provider.GetRequiredService<IMapper>();
        }

        /// <summary>
        /// 当前用户的库，按实体建表或补列
        /// </summary>
        private static SqlSugarClient Db
        {
            get
            {
                // Because setup runs on every access, no separate setup call is needed before the
                // first query. String columns default to a length of 100.
                var db = SQLiteDBContext;
                db.CodeFirst.SetStringDefaultLength(100).InitTables(typeof(VerifingFriendEntity));
                return db;
            }
        }

        /// <summary>
        /// 本地记录，最新在前
        /// </summary>
        public List<VerifingFriend> GetVerifingFriendList() =>
            _mapper.Map<List<VerifingFriend>>(Db.Queryable<VerifingFriendEntity>().OrderBy("LastMsgTime DESC").ToList());

        public void InsertOrUpdate(VerifingFriend friend)
        {
            // One client is used for both the update and the possible insert.
            var db = Db;
            var entity = _mapper.Map<VerifingFriendEntity>(friend);
            // The update runs first. If it changes zero rows, the record is treated as new and is
            // inserted.
            if (db.Updateable(entity).ExecuteCommand() == 0) db.Insertable(entity).ExecuteCommand();
        }

        /// <summary>
        /// 已存的验证状态，没有记录时为 0
        /// </summary>
        public int GetVerifyStatus(VerifingFriend friend) =>
            Db.Queryable<VerifingFriendEntity>().Single(f => f.UserId == friend.UserId)?.VerifyStatus ?? 0;

        /// <summary>
        /// Reads from the shared friend repository, not from the new-friends table.
        /// </summary>
        public FriendEntity GetByUserId(string userId) => _friendRepo.GetByUserId(userId);

        /// <summary>
        /// The server list is returned as it is and is not saved here; records are stored only
        /// through InsertOrUpdate.
        /// </summary>
        public Task<ApiResponse<List<VerifingFriendEntity>>?> RequestNewFriendList(RequestNewFriendListModel model) => _friendListService.RequestNewFriendList(model);

        public Task<ApiResponse?> RequestAddFriend(RequestAddFriendModel model) => _friendListService.RequestAddFriend(model);

        public Task<ApiResponse<List<string>>?> RequestUserLabelList(RequestUserLabelListModel model) => _friendListService.RequestUserLabelList(model);
    }
}
