/*
 * Keyword removal request; status starts as "-1" while jid, id and type must be set by the caller.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 删除关键字参数
    /// </summary>
    public class RequestDeleteRoomRobotModel:ApiRequest
    {
        public string jid {  get; set; }
        public string status { get; set; } = "-1";
        public string id {  get; set; }
        public string type {  get; set; }   
    }
}
