/*
 * Room id plus the allowInviteFriend switch, held as a string rather than a bool.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 允许群成员邀请好友模型请求
    /// </summary>
    public class RequestAllowMemberInviteFriendModel:ApiRequest
    {
        public string roomId { get; set; }
        public string allowInviteFriend { get; set; }
    }
}
