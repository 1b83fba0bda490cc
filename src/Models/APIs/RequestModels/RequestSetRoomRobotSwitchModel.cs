/*
 * Robot switch for a room, with status held as a string.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 启动机器人模型请求
    /// </summary>
    public class RequestSetRoomRobotSwitchModel:ApiRequest
    {
        public string roomId {  get; set; }
        public string status {  get; set; }
    }
}
