/*
 * Asks the API to verify a phone number. It sends area code and telephone through
 * HttpHelper.Build, appends them to the verify/telephone endpoint and issues a GET on the
 * "RetryClient" client. A success status returns the deserialized response, and any other status
 * returns null.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using Newtonsoft.Json;

namespace MiriNo.Services
{
    public class RegisterService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public RegisterService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        public async Task<ApiResponse?> RequestVerifyPhone(string telephone, string pwd, string areaCode, string inviteCode, string rcode)
        {
            // The request carries only areaCode and telephone.
            var dict = new Dictionary<string, string>
            {
                { "areaCode", areaCode },
                { "telephone", telephone }
            };

            var signedDict = HttpHelper.Build(dict, false);
            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "verify/telephone", signedDict);
            var httpClient = _httpClientFactory.CreateClient("RetryClient");
            var response = await httpClient.GetAsync(query);

            // The body is read and deserialized only on a success status; callers must still check
            // resultCode.
            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                return JsonConvert.DeserializeObject<ApiResponse>(json);
            }

            return null;
        }
    }
}
