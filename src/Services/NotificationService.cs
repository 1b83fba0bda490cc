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
        public async Task<ApiResponse<RequestGetAutoReplyMessageResult>?> RequestGetAutoReplyMessage(RequestGetAutoReplyMessageModel model)
        {
            var dict = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "type", model.type }
            };

            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "user/autoReply", HttpHelper.Build(dict, false));
            var response = await _httpClientFactory.CreateClient("RetryClient").GetAsync(query);
            if (!response.IsSuccessStatusCode) return null;
            return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse<RequestGetAutoReplyMessageResult>>(await response.Content.ReadAsStringAsync());
        }
    }
}
