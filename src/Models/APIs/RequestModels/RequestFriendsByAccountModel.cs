namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 查询指定账户好友请求模型
    /// </summary>
    public class RequestFriendsByAccountModel:ApiRequest
    {
        /// <summary>
        /// 账户名
        /// </summary>
        public string nickname { get; set; }
    }
}
