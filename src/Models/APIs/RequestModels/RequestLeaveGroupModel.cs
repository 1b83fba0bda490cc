/*
 * Leave-group request; userId defaults to the current account at construction.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 退出群聊模型请求
    /// </summary>
    public class RequestLeaveGroupModel: ApiRequest
    {
        public string roomId {  get; set; }
        public string userId { get; set; } = Applicate.MyAccount.userId;
    }
}
