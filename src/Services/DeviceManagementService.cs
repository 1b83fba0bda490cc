using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;

namespace MiriNo.Services
{
    public class DeviceManagementService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public DeviceManagementService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        /// <summary>
        /// 获取本账号其他已登录的设备
        /// </summary>
        public Task<ApiResponse<RequestLoginDevicesResult>?> GetLoginDevices(ApiRequest model) => Get<ApiResponse<RequestLoginDevicesResult>>("user/devices", model);

        /// <summary>
        /// 退出其他所有设备
        /// </summary>
        public Task<ApiResponse?> LogoutAllOtherDevice(ApiRequest model) => Get<ApiResponse>("user/devices/logoutOthers", model);

        private async Task<T?> Get<T>(string path, ApiRequest model) where T : class
        {
            var dict = new Dictionary<string, string> { { "access_token", model.access_token } };
            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + path, HttpHelper.Build(dict, false));
            var response = await _httpClientFactory.CreateClient("RetryClient").GetAsync(query);
            if (!response.IsSuccessStatusCode) return null;
            return Newtonsoft.Json.JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync());
        }
    }
}
