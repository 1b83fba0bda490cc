/*
 * Queries and opens a red envelope by its id through the HTTP API. Both methods send access_token
 * and id, run them through HttpHelper.Build, append the result to their endpoint and issue a GET
 * on the "RetryClient" client. A success status returns the deserialized response and any other
 * status returns null. Only the query carries a typed RequestRedEnvelopeDetailResult payload.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Helpers;

namespace MiriNo.Services
{
    public class RedEnvelopeDetailService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public RedEnvelopeDetailService(IServiceProvider provider)
        {
            // Throws at construction if IHttpClientFactory is not registered.
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        /// <summary>
        /// 查询红包详情
        /// </summary>
        public async Task<ApiResponse<RequestRedEnvelopeDetailResult>?> RequestRedEnvelopeDetail(RequestRedEnvelopeDetailModel model)
        {
            var dict = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "id", model.id }
            };

            // The dictionary returned by Build is what goes onto the URL, not the raw dict.
            var signedDict = HttpHelper.Build(dict, false);
            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "redPacket/getRedPacket", signedDict);
            var httpClient = _httpClientFactory.CreateClient("RetryClient");
            var response = await httpClient.GetAsync(query);

            // A non-success status returns null without reading the body.
            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse<RequestRedEnvelopeDetailResult>>(json);
            }

            return null;
        }

        /// <summary>
        /// 打开红包
        /// </summary>
        public async Task<ApiResponse?> RequestOpenRedEnvelope(RequestOpenRedEnvelopeModel model)
        {
            var dict = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "id", model.id }
            };

            // Same parameters and request path as the query, only with the openRedPacket endpoint.
            var signedDict = HttpHelper.Build(dict, false);
            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "redPacket/openRedPacket", signedDict);
            var httpClient = _httpClientFactory.CreateClient("RetryClient");
            var response = await httpClient.GetAsync(query);

            // The result is deserialized as a plain ApiResponse, with no typed payload.
            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
            }

            return null;
        }
    }
}
