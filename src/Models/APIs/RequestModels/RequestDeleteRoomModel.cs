/*
 * Only the room id of the room to delete, beside the inherited token.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 删除房间模型请求
    /// </summary>
    public class RequestDeleteRoomModel:ApiRequest
    {
        public string roomId {  get; set; }
    }
}
