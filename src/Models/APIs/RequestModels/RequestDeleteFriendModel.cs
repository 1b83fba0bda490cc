/*
 * Only the friend's user id, with the token inherited from ApiRequest.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 删除好友模型请求
    /// </summary>
    public class RequestDeleteFriendModel:ApiRequest
    {
        public string toUserId {  get; set; }
    }
}
