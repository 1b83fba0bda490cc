/*
 * Room id plus the showRead switch, held as a string rather than a bool.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 显示群已读人数模型请求
    /// </summary>
    public class RequestShowReadNumModel:ApiRequest
    {
        public string roomId { get; set; }
        public string showRead { get; set; }
    }
}
