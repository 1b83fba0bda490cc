/*
 * Plain data holder for one group in room API responses, carrying its jid, name and desc.
 */
namespace MiriNo.Models.APIs.ResponseModels
{
    /// <summary>
    /// 群列表、建群、搜索与加入群返回的群
    /// </summary>
    public class RequestRoomResult
    {
        public string jid { get; set; }
        public string name { get; set; }
        public string desc { get; set; }
    }
}
