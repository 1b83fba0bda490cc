/*
 * Robot list query for a room jid, filtered by type and status strings with no defaults.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 查询指定房间下的robot列表参数模型
    /// </summary>
    public class RequestGetRoomRobotKeyMapListModel:ApiRequest
    {
        public string jid {  get; set; }
        public string type {  get; set; }
        public string status {  get; set; }
    }
}
