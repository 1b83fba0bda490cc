/*
 * Bulk-send parameters: recipient ids and jidArr are single strings, isGroup is a bool, and
 * taskDay has no default.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 群发列表参数
    /// </summary>
    public class RequestMultiSendModel:ApiRequest
    {
        public string toUserIds { get; set; }
        public string content {  get; set; }
        public string type {  get; set; }
        public string jidArr { get; set; }
        public bool isGroup { get; set; }
        public string taskDay { get; set; }
    }
}
