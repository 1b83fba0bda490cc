/*
 * Code request: mac and salt come from the caller, and language defaults to "zh".
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 请求支付码模型
    /// </summary>
    public class RequestGetCodeModel : ApiRequest
    {
        public string mac { get; set; }
        public string salt { get; set; }
        public string language { get; set; } = "zh";
    }
}
