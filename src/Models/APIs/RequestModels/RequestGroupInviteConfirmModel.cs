namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 允许被邀请进群是否可以直接进群模型请求
    /// </summary>
    public class RequestGroupInviteConfirmModel:ApiRequest
    {
        /// <summary>
        /// 房间ID
        /// </summary>
        public string roomId { get; set; }
        /// <summary>
        /// 是否允许直接进群，true 允许直接进群，false 不允许直接进群
        /// </summary>
        public string isNeedVerify { get; set; }
    }
}
