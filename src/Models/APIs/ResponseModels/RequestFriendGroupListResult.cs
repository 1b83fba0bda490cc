/*
 * One friend group from the server: its id, its name, and its members' user ids as strings.
 */
namespace MiriNo.Models.APIs.ResponseModels
{
    /// <summary>
    /// 好友分组：分组 id、名称与组内好友 id
    /// </summary>
    public class RequestFriendGroupListResult
    {
        public string groupId { get; set; }
        public string groupName { get; set; }
        public List<string> userIdList { get; set; }
    }
}
