/*
 * Carries the group-name text used to search public groups.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 按群名搜索公开群参数
    /// </summary>
    public class RequestSearchRoomModel : ApiRequest
    {
        public string name { get; set; }
    }
}
