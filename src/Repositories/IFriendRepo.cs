/*
 * Defines the contract for the current user's local friend and group rows. Callers rely on it for
 * upserts, lookups, chat-list text and single-column updates of names, last message, pin time and
 * group settings.
 */
using MiriNo.Models;
using MiriNo.Models.Entities;

namespace MiriNo.Repositories
{
    /// <summary>
    /// 本地好友与群列表
    /// </summary>
    public interface IFriendRepo
    {
        /// <summary>
        /// Existing rows keep their last message, unread count and settings.
        /// </summary>
        int InsertOrUpdate(FriendEntity entity);
        FriendEntity GetByUserId(string userId);
        List<FriendEntity> GetFriendsByIsGroup(FriendEntity entity, int isGroup);
        List<FriendEntity> GetAllListByGroup(int isGroup);
        /// <summary>
        /// Asynchronous, so UI callers can await it without blocking.
        /// </summary>
        Task<List<FriendEntity>> GetFriendAndGroupList();
        int DeleteByUserId(FriendEntity entity);
        string ToLastContentTip(kWCMessageType type, string content, string fromUserId, string fromUserName, string toUserName);
        /// <summary>
        /// The five-argument overload overwrites the unread count with msgNum, so the caller
        /// computes the new value; the four-argument one leaves it unchanged.
        /// </summary>
        int UpdateLastContent(string content, string prefix, double time, int msgNum, string userId);
        int UpdateLastContent(string content, string prefix, double time, string userId);
        int UpdateClearMessageState(string userId, int isClear);
        int UpdateShowRead(string userId, int showRead);
        int UpdateAllowInviteFriend(string userId, int allowInviteFriend);
        int UpdateShowMember(string userId, int showMember);
        int UpdateAllowConference(string userId, int allowConference);
        int UpdateAllowUploadFile(string userId, int allowUploadFile);
        int UpdateNeedVerify(string userId, int isNeedVerify);
        int UpdateAllowSpeakCourse(string userId, int allowSpeakCourse);
        int UpdateAllowSendCard(string userId, int allowSendCard);
        int UpdateNickName(string userId, string nickName);
        int UpdateDescription(string userId, string description);
        int UpdateRemarkName(string userId, string remarkName);
        int UpdateDescribe(string userId, string describe);
        int UpdateTopTime(string userId, long topTime);
        int UpdateNodisturb(string userId, int nodisturb);
    }
}
