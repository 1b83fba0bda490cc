/*
 * Carries the current and the new login password for a password change.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 修改登录密码
    /// </summary>
    public class UpdatePasswordModel : ApiRequest
    {
        public string oldPassword { get; set; }
        public string newPassword { get; set; }
    }
}
