using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Helpers.secure;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;

namespace MiriNo.Services
{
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
        public async Task<ApiResponse?> UpdatePasswordAsync(UpdatePasswordModel model)
        {
            var dict = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "oldPassword", MD5.MD5Hex(model.oldPassword) },
                { "newPassword", MD5.MD5Hex(model.newPassword) }
            };

            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "user/password/update", HttpHelper.Build(dict, false));
            var response = await _httpClientFactory.CreateClient("RetryClient").GetAsync(query);
            if (!response.IsSuccessStatusCode) return null;
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(await response.Content.ReadAsStringAsync());
        }
    }
}
