/*
 * Room id and the new description text for the group.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 修改群描述模型请求
    /// </summary>
    public class RequestUpdateGroupDescriptionModel:ApiRequest
    {
        public string roomId { get; set; }
        public string desc { get; set; }
    }
}
