namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 查询不活跃的好友请求模型
    /// </summary>
    public class RequestQueryOffLineFriendsModel:ApiRequest
    {
        /// <summary>
        /// 开始请求
        /// </summary>
        public string startDate {  get; set; }
        /// <summary>
        /// 结束请求
        /// </summary>
        public string endDate {  get; set; }
    }
}
