/*
 * Carries userId, password and loginCode but no access_token, because it does not derive from
 * ApiRequest.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 获取用户登录后自己的key
    /// </summary>
    public class RequestCodePrivateKeyModel
    {
        public string userId { get; set; }
        public string password { get; set; }   
        public string loginCode { get; set; }

    }
}
