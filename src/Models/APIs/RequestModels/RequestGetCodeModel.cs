namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 请求登录注册模型
    /// </summary>
    public class RequestGetCodeModel : ApiRequest
    {
        /// <summary>
        /// Also sends the token inherited from ApiRequest.
        /// </summary>
        public string mac { get; set; }
        public string salt { get; set; }
        public string language { get; set; } = "zh";
    }
}
