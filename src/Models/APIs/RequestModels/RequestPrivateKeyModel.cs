/*
 * Server key request whose only own field, language, defaults to "zh".
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 获取服务端key
    /// </summary>
    public class RequestPrivateKeyModel : ApiRequest
    {
        public string language { get; set; } = "zh";

    }
}
