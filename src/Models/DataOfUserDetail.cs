/*
 * Adds phone, area code, password and access_token to the id and nickname inherited from UserInfo.
 */
namespace MiriNo.Models
{
    /// <summary>
    /// 已登录账号（注册、登录返回的用户数据）
    /// </summary>
    public class DataOfUserDetail : UserInfo
    {
        public string Telephone { get; set; }
        public string password { get; set; }
        public string areaCode { get; set; }
        public string access_token { get; set; }
    }
}
