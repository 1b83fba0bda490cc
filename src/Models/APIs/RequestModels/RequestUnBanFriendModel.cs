/*
 * Only the user id whose friend mute is lifted, beside the token.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 解除好友禁言模型请求
    /// </summary>
    public class RequestUnBanFriendModel:ApiRequest
    {
        public string toUserId { get; set; }
    }
}
