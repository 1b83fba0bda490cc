/*
 * Only the room id whose group information is requested.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 获取群信息
    /// </summary>
    public class RequestGroupInfoModel:ApiRequest
    {
        public string roomId {  get; set; }
    }
}
