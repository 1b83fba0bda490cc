/*
 * Only the id of the red envelope to open, beside the token.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    public class RequestOpenRedEnvelopeModel:ApiRequest
    {
        public string id {  get; set; }
    }
}
