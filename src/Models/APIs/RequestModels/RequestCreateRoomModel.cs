/*
 * Room creation request: jid, name, desc and text come from the caller, while showRead, the region
 * ids and the coordinates start as fixed strings. Every new room carries those defaults unless the
 * caller assigns other values.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    public class RequestCreateRoomModel:ApiRequest
    {
        public string jid {  get; set; }
        public string name { get; set; }
        public string desc {  get; set; }
        public string text {  get; set; }
        public string showRead { get; set;} = "0";
        public string cityId { get; set; } = "440300";
        public string countryId { get; set; } = "1";
        public string provinceId { get; set; } = "440000";
        public string areaId { get; set; } = "440307";
        public string longitude { get; set; } = "114.066307";
        public string latitude { get; set; } = "22.609084";
    }
}
