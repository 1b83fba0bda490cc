/*
 * Fetches one user's details from the API, typed as the nested User part of the response.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;

namespace MiriNo.Services
{
    /// <summary>
    /// 用户详情
    /// </summary>
    public class UserInfoDetailService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public UserInfoDetailService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        /// <summary>
        /// Nothing is cached here, so each call goes to the server.
        /// </summary>
        public Task<ApiResponse<RequestUserResult.User>?> RequestUser(RequestUserModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse<RequestUserResult.User>>("user/get", model);
    }
}
