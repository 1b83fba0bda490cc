/*
 * Room id and notice text needed to add a group notice.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 添加群公告
    /// </summary>
    public class RequestAddGroupNoticeModel:ApiRequest
    {
        public string roomId { get; set; }
        public string notice { get; set; }
    }
}
