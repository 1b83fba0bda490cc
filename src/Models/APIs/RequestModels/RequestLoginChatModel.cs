/*
 * Chat login parameters with no access_token, since the class does not derive from ApiRequest;
 * googleVerifyCode starts null and privateKey is raw bytes, unlike the string fields.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 登录到聊天服参数
    /// </summary>
    public class RequestLoginChatModel
    {
        public string account { get; set; }
        public string password { get; set; }
        public string googleVerifyCode { get; set; } = null;
        public string areaCode { get; set; }
        public string userId { get; set; }   
        public byte[] privateKey { get; set; }  


    }
}
