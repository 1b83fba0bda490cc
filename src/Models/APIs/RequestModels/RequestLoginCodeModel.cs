/*
 * Login request with account, password, area code and verify code, and no inherited access_token.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 登录请求
    /// </summary>
    public class RequestLoginCodeModel
    {
        public string account { get; set; }
        public string password { get; set; }
        public string areaCode { get; set; }
        public string googleVerifyCode {  get; set; }
    }
}
