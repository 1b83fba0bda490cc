/*
 * Sends a login-password change to the API and hashes both the old and the new password on the
 * client before they are sent.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Helpers.secure;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;

namespace MiriNo.Services
{
    /// <summary>
    /// The request is built as an anonymous object, so only access_token, oldPassword and
    /// newPassword reach the server, and the two passwords go as MD5 hex strings.
    /// </summary>
    public class ChangePasswordService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public ChangePasswordService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        /// <summary>
        /// 修改登录密码（与注册、登录一样发送 MD5）
        /// </summary>
        public Task<ApiResponse?> UpdatePasswordAsync(UpdatePasswordModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse>("user/password/update", new { model.access_token, oldPassword = MD5.MD5Hex(model.oldPassword), newPassword = MD5.MD5Hex(model.newPassword) });
    }
}
