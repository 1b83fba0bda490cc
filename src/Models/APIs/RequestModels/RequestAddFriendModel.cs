/*
 * Friend request naming toUserId; fromAddType starts as the string "0" unless reassigned.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 发送加好友请求模型
    /// </summary>
    public class RequestAddFriendModel:ApiRequest
    {
        public string toUserId { get; set; }
        public string fromAddType { get; set; } = "0";

    }
}
