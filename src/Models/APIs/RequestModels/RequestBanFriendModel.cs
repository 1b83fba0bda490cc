/*
 * Only the target user id; the token is inherited from ApiRequest.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 禁言好友模型请求
    /// </summary>
    public class RequestBanFriendModel:ApiRequest
    {
        public string toUserId { get; set; }
    }
}
