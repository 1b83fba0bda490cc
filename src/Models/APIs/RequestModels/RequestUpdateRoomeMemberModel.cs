namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 设置入群欢迎模型
    /// </summary>
    public class RequestUpdateRoomeMemberModel:ApiRequest
    {
        /// <summary>
        /// The welcome text for the room.
        /// </summary>
        public string roomId {  get; set; }
        public string text {  get; set; }
    }
}
