/*
 * Changes the payment password and fetches the wallet balance, each through a single call to the
 * shared GetApiAsync helper.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;

namespace MiriNo.Services
{
    /// <summary>
    /// Unlike ChangePasswordService, this class passes the pay-password model through unchanged, so
    /// the server receives whatever the model holds.
    /// </summary>
    public class MyWalletService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public MyWalletService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        /// <summary>
        /// 修改支付密码（未设置过时旧密码不校验）
        /// </summary>
        public Task<ApiResponse?> RequestUpdatePayPwd(RequestUpdatePayPwdModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse>("user/update/payPassword", model);

        /// <summary>
        /// 获取钱包余额
        /// </summary>
        public Task<ApiResponse<RequestWalletBalanceResult>?> RequestWalletBalance(ApiRequest model) =>
            _httpClientFactory.GetApiAsync<ApiResponse<RequestWalletBalanceResult>>("user/getUserMoeny", model);
    }
}
