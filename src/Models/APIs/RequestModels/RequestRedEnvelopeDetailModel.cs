/*
 * Only the id of the red envelope whose details are wanted.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 红包详细请求模型
    /// </summary>
    public class RequestRedEnvelopeDetailModel: ApiRequest
    {
        public string id { get; set; }
    }
}
