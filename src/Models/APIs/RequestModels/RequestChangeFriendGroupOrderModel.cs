namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 移动分组上下位置模型请求
    /// </summary>
    public class RequestChangeFriendGroupOrderModel:ApiRequest
    {
        /// <summary>
        /// 分组id，逗号隔开，前者在前，后者在后
        /// </summary>
        public string groupIds { get; set; }
    }
}
