/*
 * Friend mute request; unlike several models here, userId has no default and must be filled in.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 修改好友消息免打扰请求
    /// </summary>
    public class RequestFriendMuteModel:ApiRequest
    {
        public string userId { get; set; }
        public string toUserId { get; set; }
        public string type { get; set; }
        public string offlineNoPushMsg { get; set; }
    }
}
