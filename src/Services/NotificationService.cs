/*
 * Fetches the auto-reply message configured on the server through the shared GetApiAsync helper
 * and returns the typed response unchanged.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;

namespace MiriNo.Services
{
    public class NotificationService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public NotificationService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        /// <summary>
        /// 获取自动回复
        /// </summary>
        public Task<ApiResponse<RequestGetAutoReplyMessageResult>?> RequestGetAutoReplyMessage(RequestGetAutoReplyMessageModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse<RequestGetAutoReplyMessageResult>>("user/autoReply", model);
    }
}
