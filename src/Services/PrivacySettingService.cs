/*
 * Reads and updates a user's account settings over the HTTP API, and turns customer support mode
 * on or off by chaining three such calls. Every request takes the same path. Parameters go into a
 * string dictionary, HttpHelper.Build processes it, and HttpHelper.AppendParams puts the result
 * onto an endpoint under the configured API base URL. A client named "RetryClient" then sends it
 * as a GET. A success status yields the deserialized response, and any other status yields null,
 * so callers must handle both a null result and a resultCode other than 1.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Helpers;

namespace MiriNo.Services
{
    public class PrivacySettingService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        /// <summary>
        /// GetRequiredService throws when IHttpClientFactory is not registered, so a missing
        /// registration fails here, not at the first request.
        /// </summary>
        public PrivacySettingService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        /// <summary>
        /// Fetches the settings for model.userId, with the payload typed as
        /// RequestUserSettingsResult inside the response.
        /// </summary>
        public async Task<ApiResponse<RequestUserSettingsResult>?> RequestUserSettings(RequestUserSettingsModel model)
        {
            var dict = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "userId", model.userId }
            };

            // The dictionary returned by Build, not dict itself, is what goes onto the URL; the
            // same pattern is used by every request in this class.
            var signedDict = HttpHelper.Build(dict, false);
            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "user/settings", signedDict);
            var httpClient = _httpClientFactory.CreateClient("RetryClient");
            var response = await httpClient.GetAsync(query);

            // The body is only read on a success status; JSON "null" would also deserialize to
            // null.
            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse<RequestUserSettingsResult>>(json);
            }

            return null;
        }

        /// <summary>
        /// Sends a partial update: each nullable flag is added only when it has a value and is
        /// encoded as "1" or "0". For example, friendsVerify = true and isTyping = false with the
        /// rest null gives access_token, friendsVerify=1 and isTyping=0.
        /// </summary>
        public async Task<ApiResponse?> UpdateUserSettings(UpdateUserSettingsModel model)
        {
            var dict = new Dictionary<string, string>
            {
                { "access_token", model.access_token }
            };

            if (model.friendsVerify.HasValue)
                dict.Add("friendsVerify", model.friendsVerify.Value ? "1" : "0");
            if (model.isEncrypt.HasValue)
                dict.Add("isEncrypt", model.isEncrypt.Value ? "1" : "0");
            if (model.isTyping.HasValue)
                dict.Add("isTyping", model.isTyping.Value ? "1" : "0");
            if (model.multipleDevices.HasValue)
                dict.Add("multipleDevices", model.multipleDevices.Value ? "1" : "0");
            if (model.phoneSearch.HasValue)
                dict.Add("phoneSearch", model.phoneSearch.Value ? "1" : "0");
            if (model.nameSearch.HasValue)
                dict.Add("nameSearch", model.nameSearch.Value ? "1" : "0");
            if (model.openService.HasValue)
                dict.Add("openService", model.openService.Value ? "1" : "0");
            // String settings are sent as given whenever they are not null.
            if (model.FriendFromList != null)
                dict.Add("FriendFromList", model.FriendFromList);
            // userId is only sent together with chatSyncTimeLen; no other update carries it.
            if (model.chatSyncTimeLen != null)
            {
                dict.Add("userId", model.userId);
                dict.Add("chatSyncTimeLen", model.chatSyncTimeLen);
            }

            var signedDict = HttpHelper.Build(dict, false);
            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "user/settings/update", signedDict);
            var httpClient = _httpClientFactory.CreateClient("RetryClient");
            var response = await httpClient.GetAsync(query);

            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
            }

            return null;
        }

        /// <summary>
        /// Runs FindEmployee, then UpdateEmployee, then UpdateUserSettings, all driven by the same
        /// flag (openService, isPause, openService). A later step runs only when the previous one
        /// returned resultCode 1. Otherwise that step's response, or null, is returned and the
        /// remaining steps are skipped.
        /// </summary>
        public async Task<ApiResponse?> UpdateCustomerSupportMode(UpdateCustomerSupportModeModel model)
        {
            var ret1 = await FindEmployee(new FindEmployeeModel { openService = model.IsCustomerSupportMode });

            // Null here means a non-success HTTP status or an empty deserialization, and it is
            // passed straight to the caller.
            if (ret1 == null || !(ret1.resultCode == 1))
            {
                return ret1;
            }

            var ret2 = await UpdateEmployee(new UpdateEmployeeModel { isPause = model.IsCustomerSupportMode });

            if (ret2 == null || !(ret2.resultCode == 1))
            {
                return ret2;
            }

            // The settings update is the last step, and its response is the method's result.
            return await UpdateUserSettings(new UpdateUserSettingsModel { openService = model.IsCustomerSupportMode });
        }

        /// <summary>
        /// Always sends all five fields, with openService encoded as "1" or "0".
        /// </summary>
        private async Task<ApiResponse?> FindEmployee(FindEmployeeModel model)
        {
            var dict = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "companyId", model.companyId },
                { "departmentId", model.departmentId },
                { "openService", model.openService ? "1" : "0" },
                { "userId", model.userId }
            };

            var signedDict = HttpHelper.Build(dict, false);
            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "org/employee/findEmployee", signedDict);
            var httpClient = _httpClientFactory.CreateClient("RetryClient");
            var response = await httpClient.GetAsync(query);

            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
            }

            return null;
        }

        /// <summary>
        /// Always sends all five fields, with isPause encoded as "1" or "0", through the same
        /// build, append and GET path as FindEmployee.
        /// </summary>
        private async Task<ApiResponse?> UpdateEmployee(UpdateEmployeeModel model)
        {
            var dict = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "companyId", model.companyId },
                { "isPause", model.isPause ? "1" : "0" },
                { "departmentId", model.departmentId },
                { "userId", model.userId }
            };

            var signedDict = HttpHelper.Build(dict, false);
            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "org/employee/updateEmployee", signedDict);
            var httpClient = _httpClientFactory.CreateClient("RetryClient");
            var response = await httpClient.GetAsync(query);

            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                return Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse>(json);
            }

            return null;
        }
    }
}
