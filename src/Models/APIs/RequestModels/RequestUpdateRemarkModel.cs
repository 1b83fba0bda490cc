/*
 * Friend id and the new remark text, both caller-set strings.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 修改好友备注模型请求
    /// </summary>
    public class RequestUpdateRemarkModel:ApiRequest
    {
        public string toUserId {  get; set; }
        public string remark {  get; set; }
    }
}
