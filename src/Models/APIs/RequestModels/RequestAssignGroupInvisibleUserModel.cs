/*
 * Same room, member and type shape as the admin request, with no defaults or validation.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 设置群隐身模型请求
    /// </summary>
    public class RequestAssignGroupInvisibleUserModel:ApiRequest
    {
        public string roomId { get; set; }
        public string touserId { get; set; }
        public string type { get; set; }
    }
}
