/*
 * Only the room id of the group to dissolve, beside the inherited token.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 解散群模型请求
    /// </summary>
    public class RequestDeleteGroupModel: ApiRequest
    {
        public string roomId {  get; set; }
    }
}
