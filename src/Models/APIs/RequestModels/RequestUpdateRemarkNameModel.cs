/*
 * Friend id with a new remark name and a new description.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 修改好友备注和描述模型请求
    /// </summary>
    public class RequestUpdateRemarkNameModel:ApiRequest
    {
        public string toUserId {  get; set; }
        public string remarkName {  get; set; }
        public string describe {  get;set; }
    }
}
