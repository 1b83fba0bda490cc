/*
 * Stores the current user's friends and groups in a FriendEntity table in that user's database
 * file. Each access to Db opens a fresh client and creates the table if missing, so no connection
 * is kept between calls. Column updates go through Set, which writes only the members named in its
 * member-init expression for the matching UserId and returns the affected row count, 0 when the id
 * has no row. ToLastContentTip turns a message into chat-list text: media, call, red packet,
 * transfer and history types become bracketed tags, recall becomes a phrase, and other types keep
 * their content.
 */
using MiriNo.Models;
using MiriNo.Models.Entities;
using SqlSugar;
using System.Linq.Expressions;

namespace MiriNo.Repositories
{
    /// <inheritdoc />
    public class FriendRepo : IFriendRepo
    {
        /// <summary>
        /// 当前用户的库，好友表不存在时先建表
        /// </summary>
        private static SqlSugarClient Db => DBSetting.SQLiteDBContext.WithTable<FriendEntity>();

        /// <summary>
        /// 更新一个好友或群的若干列
        /// </summary>
        private static int Set(string userId, Expression<Func<FriendEntity, FriendEntity>> columns)
            => Db.Updateable<FriendEntity>().SetColumns(columns).Where(f => f.UserId == userId).ExecuteCommand();

        /// <summary>
        /// 插入；已存在时只更新服务器给出的资料，保留最后消息、未读数与群设置
        /// </summary>
        public int InsertOrUpdate(FriendEntity entity)
        {
            // One client serves both the existence check and the insert.
            var db = Db;
            // UserId is the primary key, so at most one row can match.
            if (!db.Queryable<FriendEntity>().Where(f => f.UserId == entity.UserId).Any())
                return db.Insertable(entity).ExecuteCommand();
            // Only the four server profile columns change; for example, a group with 3 unread
            // messages keeps MsgNum 3, its last message and its settings after a resync.
            return Set(entity.UserId, it => new FriendEntity { NickName = entity.NickName, RemarkName = entity.RemarkName, IsGroup = entity.IsGroup, Status = entity.Status });
        }

        /// <summary>
        /// Primary-key lookup, so at most one row matches.
        /// </summary>
        public FriendEntity GetByUserId(string userId) => Db.Queryable<FriendEntity>().Single(f => f.UserId == userId);

        /// <summary>
        /// 群（isGroup = 1）或好友（0）列表
        /// </summary>
        public List<FriendEntity> GetFriendsByIsGroup(FriendEntity entity, int isGroup) => GetAllListByGroup(isGroup);

        /// <summary>
        /// Pass 1 for groups and 0 for friends; no ordering is applied.
        /// </summary>
        public List<FriendEntity> GetAllListByGroup(int isGroup) => Db.Queryable<FriendEntity>().Where(f => f.IsGroup == isGroup).ToList();

        /// <summary>
        /// 全部好友与群
        /// </summary>
        public Task<List<FriendEntity>> GetFriendAndGroupList() => Task.Run(() => Db.Queryable<FriendEntity>().ToList());

        /// <summary>
        /// Only UserId is read from the entity; returns the number of rows deleted, 0 if none.
        /// </summary>
        public int DeleteByUserId(FriendEntity entity) => Db.Deleteable<FriendEntity>().Where(f => f.UserId == entity.UserId).ExecuteCommand();

        /// <summary>
        /// 聊天列表中显示的最后一条消息
        /// </summary>
        public string ToLastContentTip(kWCMessageType type, string content, string fromUserId, string fromUserName, string toUserName) => type switch
        {
            kWCMessageType.Image => "[图片]",
            kWCMessageType.Gif => "[动画表情]",
            kWCMessageType.Video => "[视频]",
            kWCMessageType.File => "[文件]",
            kWCMessageType.History => "[聊天记录]",
            kWCMessageType.RedPacket => "[红包]",
            kWCMessageType.TRANSFER => "[转账]",
            kWCMessageType.AudioChatCancel or kWCMessageType.AudioChatEnd => "[语音通话]",
            kWCMessageType.VideoChatCancel or kWCMessageType.VideoChatEnd => "[视频通话]",
            kWCMessageType.Withdraw => "撤回了一条消息",
            _ => content,
        };

        /// <summary>
        /// 更新最后一条消息与未读数
        /// </summary>
        public int UpdateLastContent(string content, string prefix, double time, int msgNum, string userId)
            => Set(userId, it => new FriendEntity { Content = content, lastContentPrefix = prefix, LastMsgTime = time, MsgNum = msgNum });

        /// <summary>
        /// 更新最后一条消息，未读数不变
        /// </summary>
        public int UpdateLastContent(string content, string prefix, double time, string userId)
            => Set(userId, it => new FriendEntity { Content = content, lastContentPrefix = prefix, LastMsgTime = time });

        /// <summary>
        /// Each group-setting update below writes one column for one id and returns 1, or 0 when
        /// the id has no row.
        /// </summary>
        public int UpdateClearMessageState(string userId, int isClear) => Set(userId, it => new FriendEntity { ClearMessageState = isClear });

        public int UpdateShowRead(string userId, int showRead) => Set(userId, it => new FriendEntity { ShowRead = showRead });

        public int UpdateAllowInviteFriend(string userId, int allowInviteFriend) => Set(userId, it => new FriendEntity { AllowInviteFriend = allowInviteFriend });

        public int UpdateShowMember(string userId, int showMember) => Set(userId, it => new FriendEntity { ShowMember = showMember });

        public int UpdateAllowConference(string userId, int allowConference) => Set(userId, it => new FriendEntity { AllowConference = allowConference });

        public int UpdateAllowUploadFile(string userId, int allowUploadFile) => Set(userId, it => new FriendEntity { AllowUploadFile = allowUploadFile });

        public int UpdateNeedVerify(string userId, int isNeedVerify) => Set(userId, it => new FriendEntity { IsNeedVerify = isNeedVerify });

        public int UpdateAllowSpeakCourse(string userId, int allowSpeakCourse) => Set(userId, it => new FriendEntity { AllowSpeakCourse = allowSpeakCourse });

        public int UpdateAllowSendCard(string userId, int allowSendCard) => Set(userId, it => new FriendEntity { AllowSendCard = allowSendCard });

        /// <summary>
        /// Changes only the stored row; Friend objects already bound in the UI are not touched.
        /// </summary>
        public int UpdateNickName(string userId, string nickName) => Set(userId, it => new FriendEntity { NickName = nickName });

        /// <summary>
        /// 群描述
        /// </summary>
        public int UpdateDescription(string userId, string description) => Set(userId, it => new FriendEntity { Description = description });

        /// <summary>
        /// An empty remark makes Friend.ShowName fall back to the nickname.
        /// </summary>
        public int UpdateRemarkName(string userId, string remarkName) => Set(userId, it => new FriendEntity { RemarkName = remarkName });

        /// <summary>
        /// 好友描述
        /// </summary>
        public int UpdateDescribe(string userId, string describe) => Set(userId, it => new FriendEntity { Describe = describe });

        /// <summary>
        /// 置顶时间（0 取消置顶）与消息免打扰
        /// </summary>
        public int UpdateTopTime(string userId, long topTime) => Set(userId, it => new FriendEntity { TopTime = topTime });

        /// <summary>
        /// Writes only the Nodisturb column; TopTime stays as it is.
        /// </summary>
        public int UpdateNodisturb(string userId, int nodisturb) => Set(userId, it => new FriendEntity { Nodisturb = nodisturb });
    }
}
