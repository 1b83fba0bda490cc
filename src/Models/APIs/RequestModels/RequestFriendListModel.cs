/*
 * Friend list request whose userId is the current account, read at construction.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 获取我的好友列表模型请求
    /// </summary>
    public class RequestFriendListModel:ApiRequest
    {
        public string userId { get; set; } = Applicate.MyAccount.userId;
    }
}
