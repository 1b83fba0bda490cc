/*
 * Room id plus the showMember switch, held as a string rather than a bool.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 允许显示群成员模型请求
    /// </summary>
    public class RequestAllowShowGroupMemberModel:ApiRequest
    {
        public string roomId { get; set; }
        public string showMember {  get; set; }
    }
}
