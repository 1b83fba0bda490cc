/*
 * Room, target member and a free-text type; the model defines no allowed type values.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 设置群管理员模型请求
    /// </summary>
    public class RequestAssignGroupAdminModel:ApiRequest
    {
        public string roomId {  get; set; }
        public string touserId {  get; set; }
        public string type {  get; set; }
    }
}
