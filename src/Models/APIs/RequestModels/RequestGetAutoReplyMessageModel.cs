/*
 * Auto-reply lookup carrying only a type string beyond the inherited token.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 获取自动回复
    /// </summary>
    public class RequestGetAutoReplyMessageModel:ApiRequest
    {
        public string type {  get; set; }
    }
}
