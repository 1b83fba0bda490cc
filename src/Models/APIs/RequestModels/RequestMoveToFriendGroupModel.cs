/*
 * Moves the friend toUserId into the friend group given by groupId.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 移动好友分组参数
    /// </summary>
    public class RequestMoveToFriendGroupModel:ApiRequest
    {
        public string toUserId { get; set; }
        public string groupId {  get; set; }
    }
}
