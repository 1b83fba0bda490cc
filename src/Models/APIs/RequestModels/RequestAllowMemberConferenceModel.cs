/*
 * Room id plus the allowConference switch, held as a string rather than a bool.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 允许群成员发起会议模型请求
    /// </summary>
    public class RequestAllowMemberConferenceModel:ApiRequest
    {
        public string roomId { get; set; }
        public string allowConference { get; set; }
    }
}
