/*
 * Paged send-record query; both paging strings must be set by the caller.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    public class RequestRedEnvelopeSendRecordsModel:ApiRequest
    {
        public string pageIndex { get; set; }
        public string pageSize { get; set; }
    }
}
