/*
 * Looks up a sent-message record by the single id it carries.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    public class RequestGetSendMsgRecordModel:ApiRequest
    {
        public string id { get; set; }
    }
}
