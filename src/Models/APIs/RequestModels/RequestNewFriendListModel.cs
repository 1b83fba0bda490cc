namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 获取新的好友列表模型
    /// </summary>
    public class RequestNewFriendListModel:ApiRequest
    {
        /// <summary>
        /// 页数
        /// </summary>
        public string pageIndex {  get; set; }
        /// <summary>
        /// 一页展示数量
        /// </summary>
        public string pageSize {  get; set; }
        /// <summary>
        /// Page fields have no defaults, so set them before sending.
        /// </summary>
        public string userId { get; set; } = Applicate.MyAccount.userId;
    }
}
