/*
 * Sends a request model to the API as a signed GET and decodes the JSON reply.
 */
using Newtonsoft.Json;

namespace MiriNo.Helpers
{
    /// <summary>
    /// 接口请求：请求模型的各属性作参数，签名后 GET，非 2xx 时返回 null
    /// </summary>
    public static class ApiClient
    {
        public static async Task<T?> GetApiAsync<T>(this IHttpClientFactory factory, string path, object model) where T : class
        {
            // Every public property is sent, and a null value interpolates to an empty string.
            var dic = model.GetType().GetProperties().ToDictionary(p => p.Name, p => $"{p.GetValue(model)}");
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + path, HttpHelper.Build(dic));
            var response = await factory.CreateClient("RetryClient").GetAsync(url);
            // A non-2xx reply yields null without reading the body.
            return response.IsSuccessStatusCode ? JsonConvert.DeserializeObject<T>(await response.Content.ReadAsStringAsync()) : null;
        }
    }
}
