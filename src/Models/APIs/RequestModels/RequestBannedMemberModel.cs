/*
 * Mutes one member; roomId, userId and talkTime are all caller-set strings with no defaults.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 禁言某人模型请求
    /// </summary>
    public class RequestBannedMemberModel:ApiRequest
    {
        public string roomId { get; set; }
        public string userId {  get; set; }
        public string talkTime {  get; set; }
    }
}
