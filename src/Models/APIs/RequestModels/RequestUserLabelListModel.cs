/*
 * Only the label whose users are listed, beside the token.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 根据标签查询用户列表模型
    /// </summary>
    public class RequestUserLabelListModel:ApiRequest
    {
        public string label { get; set; }
    }
}
