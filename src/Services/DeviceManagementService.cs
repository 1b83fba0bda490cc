/*
 * Lists the account's other logged-in devices and signs all of them out, each through a single
 * GetApiAsync call that takes a plain ApiRequest.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;

namespace MiriNo.Services
{
    public class DeviceManagementService
    {
        /// <summary>
        /// Both calls send only the base ApiRequest; the endpoint path alone decides which
        /// operation runs.
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;

        public DeviceManagementService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        /// <summary>
        /// 获取本账号其他已登录的设备
        /// </summary>
        public Task<ApiResponse<RequestLoginDevicesResult>?> GetLoginDevices(ApiRequest model) => _httpClientFactory.GetApiAsync<ApiResponse<RequestLoginDevicesResult>>("user/devices", model);

        /// <summary>
        /// 退出其他所有设备
        /// </summary>
        public Task<ApiResponse?> LogoutAllOtherDevice(ApiRequest model) => _httpClientFactory.GetApiAsync<ApiResponse>("user/devices/logoutOthers", model);
    }
}
