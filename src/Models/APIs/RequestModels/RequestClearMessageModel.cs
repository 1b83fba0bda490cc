/*
 * Clear-history request; type takes the 0, 1 or 2 options as text, and toUesrId has no default.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 清空聊天记录模型请求
    /// 强烈建议客户端发送该请求后做收到30秒无响应进行提示：“该操作可能耗时较久，请耐心等待！”
    /// </summary>
    public class RequestClearMessageModel:ApiRequest
    {
        /// <summary>
        /// 类型，0都清空，1房间消息置为已读，2单聊消息置为已读
        /// </summary>
        public string type {  get; set; }
        public string toUesrId {  get; set; }
    }
}
