/*
 * Only the room id whose members are requested, beside the token.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 获取房间成员
    /// </summary>
    public class RequestRoomMemberModel:ApiRequest
    {
        public string roomId {  get; set; }
    }
}
