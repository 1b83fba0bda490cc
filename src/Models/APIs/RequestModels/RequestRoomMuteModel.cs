/*
 * Room mute request; userId is caller-set here rather than defaulted from the current account.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 修改分组免打扰模型请求
    /// </summary>
    public class RequestRoomMuteModel:ApiRequest
    {
        public string userId {  get; set; }
        public string roomId {  get; set; }
        public string type { get; set; }
        public string offlineNoPushMsg { get; set; } 
    }
}
