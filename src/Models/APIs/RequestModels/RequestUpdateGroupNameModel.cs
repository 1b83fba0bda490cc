/*
 * Room id and the new group name, both caller-set strings.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 更改群名称
    /// </summary>
    public class RequestUpdateGroupNameModel:ApiRequest
    {
        public string roomId { get; set; }
        public string roomName { get; set; }
    }
}
