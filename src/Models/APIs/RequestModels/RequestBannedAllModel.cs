/*
 * Room-wide mute; talkTime is a string, so its numeric format is up to the caller.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 禁言全体模型请求
    /// </summary>
    public class RequestBannedAllModel:ApiRequest
    {
        public string roomId { get; set; }
        public string talkTime { get; set; }
    }
}
