/*
 * Room id plus the allowSpeakCourse switch, held as a string rather than a bool.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 允许群成员发起上课/下课模型请求
    /// </summary>
    public class RequestAllowMemberCourseModel:ApiRequest
    {
        public string roomId { get; set; }
        public string allowSpeakCourse { get; set; }
    }
}
