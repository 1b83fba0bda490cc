/*
 * Only the userId of the user to fetch, beside the token.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 用户请求
    /// </summary>
    public class RequestUserModel : ApiRequest
    {
        public string userId { get; set; }
    }
}
