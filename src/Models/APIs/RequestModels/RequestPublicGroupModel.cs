namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 设置群不让被搜索方法参数
    /// </summary>
    public class RequestPublicGroupModel:ApiRequest
    {
        /// <summary>
        /// Flag sent as a string.
        /// </summary>
        public string roomId {  get; set; }
        /// <summary>
        /// 是否允许被搜索查看，true 仅群成员可见, false 允许被搜索
        /// </summary>
        public string isLook {  get; set; }
    }
}
