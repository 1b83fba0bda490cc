/*
 * Room id and notice id together pick the notice to delete.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 删除群公告
    /// </summary>
    public class RequestDeleteGroupNoticeModel:ApiRequest
    {
        public string roomId {  get; set; }
        public string noticeId { get; set; }
    }
}
