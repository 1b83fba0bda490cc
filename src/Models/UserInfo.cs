/*
 * Base user identity, an id and nickname, extended by DataOfUserDetail.
 */
namespace MiriNo.Models
{
    /// <summary>
    /// 登录用户
    /// </summary>
    public class UserInfo
    {
        public string userId { get; set; }
        public string nickname { get; set; }
    }
}
