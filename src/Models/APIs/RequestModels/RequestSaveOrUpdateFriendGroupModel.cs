/*
 * Friend group save request; groupId alone is annotated nullable, so leaving it null is an
 * expected case.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 添加修改好友分组模型请求
    /// </summary>
    public class RequestSaveOrUpdateFriendGroupModel:ApiRequest
    {
        public string groupName {  get; set; }
        public string? groupId {  get; set; }

    }
}
