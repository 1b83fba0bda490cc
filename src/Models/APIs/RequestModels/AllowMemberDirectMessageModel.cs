using MiriNo.Models.APIs;

namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 允许群成员通过发送名片私信我模型请求
    /// </summary>
    public class AllowMemberDirectMessageModel : ApiRequest
    {
        /// <summary>
        /// 房间id
        /// </summary>
        public string roomId { get; set; }
        /// <summary>
        /// 是否允许通过发送名片私信
        /// </summary>
        public string allowSendCard { get; set; }
    }
}
