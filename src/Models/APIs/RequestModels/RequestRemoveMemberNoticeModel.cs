/*
 * Room id plus the isAttritionNotice switch, held as a string rather than a bool.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 成员移除提示请求模型
    /// </summary>
    public class RequestRemoveMemberNoticeModel:ApiRequest
    {
        public string roomId { get; set; }
        public string isAttritionNotice {  get; set; }
    }
}
