/*
 * Group id of the friend group to delete; nothing else is carried.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 删除好友分组
    /// </summary>
    public class RequestDeleteFriendGroupModel:ApiRequest
    {
        public string groupId {  get; set; }
    }
}
