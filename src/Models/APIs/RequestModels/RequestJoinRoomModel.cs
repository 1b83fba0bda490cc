/*
 * Carries the id of the public group to join, in addition to ApiRequest's fields.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 加入公开群参数
    /// </summary>
    public class RequestJoinRoomModel : ApiRequest
    {
        public string roomId { get; set; }
    }
}
