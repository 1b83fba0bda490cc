/*
 * Message delete or recall request; type, delete, messageId and roomJid are all strings with no
 * defaults.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 删除/撤回群消息请求模型
    /// </summary>
    public class RequestDeleteMessageModel : ApiRequest
    {
        public string type { get; set; }
        public string delete {  get; set; }
        public string messageId { get; set; }
        public string roomJid { get; set; }
    }
}
