/*
 * Only toUserIds, a single string holding the friend ids.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 更新不活跃的好友模型请求
    /// </summary>
    public class RequestUpdateOffLineFriendsModel:ApiRequest
    {
        public string toUserIds { get; set; }
    }
}
