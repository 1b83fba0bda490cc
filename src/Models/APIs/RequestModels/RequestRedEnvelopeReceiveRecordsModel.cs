/*
 * Paged receive-record query; pageIndex and pageSize have no defaults here, unlike the blacklist
 * request.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 获取红包领取记录模型
    /// </summary>
    public class RequestRedEnvelopeReceiveRecordsModel:ApiRequest
    {
        public string pageIndex {  get; set; }
        public string pageSize {  get; set; }
    }
}
