/*
 * Room id and the user id that becomes the new owner.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 转让群请求模型
    /// </summary>
    public class RequestTransferGroupOwnerModel:ApiRequest
    {
        public string roomId {  get; set; }
        public string toUserId {  get; set; }
    }
}
