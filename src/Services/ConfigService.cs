/*
 * Fetches the server configuration from a given base URL and deserializes it. On success it
 * becomes the process-wide configuration in Applicate.URLDATA, which other services read when they
 * build API URLs. Each attempt, whether it succeeds or fails, is reported back with its raw body,
 * its timing and any error text.
 */
using MiriNo.Models;
using MiriNo.Models.APIs.ResponseModels;
using Newtonsoft.Json;
using System.Diagnostics;

namespace MiriNo.Services
{
    /// <summary>
    /// 服务器配置
    /// </summary>
    public static class ConfigService
    {
        /// <summary>
        /// One HttpClient is reused for every call rather than being created per request.
        /// </summary>
        private static readonly HttpClient _client = new();

        /// <summary>
        /// 从 serverUrl + "config" 读取配置，成功时存入 Applicate.URLDATA；返回这次请求的情况
        /// </summary>
        public static async Task<DomainResponseInfo> LoadAsync(string serverUrl)
        {
            // RequestTime is recorded before the request and ResponseTimeMs after it, so the
            // elapsed time includes reading and parsing the body.
            var info = new DomainResponseInfo { DomainUrl = serverUrl, RequestTime = DateTime.Now };
            var watch = Stopwatch.StartNew();
            try
            {
                var response = await _client.GetAsync(serverUrl + "config");
                info.ResponseData = await response.Content.ReadAsStringAsync();
                var config = JsonConvert.DeserializeObject<ApiResponse<ConfigData>>(info.ResponseData);
                // Success needs both a success HTTP status and a resultCode of 1; a 200 reply
                // whose body carries any other code counts as a failure.
                info.IsSuccess = response.IsSuccessStatusCode && config?.resultCode == 1;
                if (info.IsSuccess)
                {
                    Applicate.URLDATA = config!;
                    info.Data = config!.data;
                }
                else
                {
                    // The server's own message is preferred; the HTTP reason phrase is used when
                    // the body did not parse into a response.
                    info.ErrorMessage = config?.resultMsg ?? response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException or JsonException)
            {
                // Only HTTP request errors and JSON errors are caught here; any other exception
                // propagates to the caller.
                info.ErrorMessage = e.Message;
            }
            // This runs on success, on failure and after a caught exception, so the timing is
            // filled in on each of those paths.
            info.ResponseTimeMs = watch.ElapsedMilliseconds;
            return info;
        }
    }
}
