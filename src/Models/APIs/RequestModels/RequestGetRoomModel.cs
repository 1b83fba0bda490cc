/*
 * Group history request for roomId, asking for "15" records per page unless pageSize is changed.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 获取群聊天记录
    /// </summary>
    public class RequestGetRoomModel:ApiRequest
    {
        public string roomId {  get; set; }
        public string pageSize {  get; set; } = "15";
    }
}
