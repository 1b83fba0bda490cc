namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 邀请成员入群模型
    /// </summary>
    public class RequestUpdateRoomMemberModel:ApiRequest
    {
        public string roomId {  get; set; }
        /// <summary>
        /// 被邀请的用户 id，逗号分隔
        /// </summary>
        public string text {  get; set; }
    }
}
