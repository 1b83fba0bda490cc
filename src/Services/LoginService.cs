/*
 * Performs the encrypted login. The credentials are hashed and given a MAC, then AES-encrypted
 * into a single data field and sent as a query string together with a salt and device details. The
 * encrypted account in the reply is decrypted with the same key. On success, the decrypted account
 * becomes Applicate.MyAccount.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Helpers.secure;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using Newtonsoft.Json;

namespace MiriNo.Services
{
    public class LoginService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public LoginService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        /// <summary>
        /// 登录（载荷加密同注册）；成功时 data 为解密后的账号，并设为 Applicate.MyAccount
        /// </summary>
        public async Task<ApiResponse<DataOfUserDetail>?> RequestLogin(RequestLoginCodeModel model)
        {
            // The password goes out as its MD5 hex, the same form ChangePasswordService uses.
            var jsonObj = new Dictionary<string, string>
            {
                { "account", model.account },
                { "areaCode", model.areaCode },
                { "password", MD5.MD5Hex(model.password) }
            };

            // This one millisecond timestamp feeds both the MAC and the salt field, so the two
            // stay consistent.
            long time = TimeHelper.CurrentTimeMillis();
            // The same key encrypts the payload, keys the MAC and later decrypts the reply, so all
            // three must share this one value.
            byte[] code = MD5.Encrypt("");
            // The MAC covers the joined values of account, areaCode and password followed by the
            // timestamp. It is added to the dictionary only after it has been computed, so it is
            // never part of its own input.
            jsonObj.Add("mac", MAC.EncodeBase64(Parameter.JoinValues(jsonObj) + time, code));

            // Only the encrypted payload is secret. The salt, device id, device type and machine
            // name are sent as plain parameters.
            var dict = new Dictionary<string, string>
            {
                { "data", AES.EncryptBase64(JsonConvert.SerializeObject(jsonObj), code) },
                { "salt", time.ToString() },
                { "deviceId", Applicate.DEVICE_ID },
                { "deviceType", "pc" },
                { "address", Environment.MachineName }
            };

            // Build prepares the parameter set, which AppendParams then attaches to the login URL
            // as a query string.
            var signedDict = HttpHelper.Build(dict, false);
            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "user/login/v1", signedDict);
            var response = await _httpClientFactory.CreateClient("RetryClient").GetAsync(query);

            // A failed HTTP status returns null, which callers must tell apart from a parsed reply
            // that has a failing resultCode.
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }

            // The reply nests an encrypted data string inside data; it is decrypted only when
            // resultCode is 1.
            var result = JsonConvert.DeserializeObject<ApiResponse<RequestHttpRegistResult>>(await response.Content.ReadAsStringAsync())!;
            // resultCode and resultMsg are copied for every parsed reply, whether the login
            // succeeded or not.
            var ret = new ApiResponse<DataOfUserDetail> { resultCode = result.resultCode, resultMsg = result.resultMsg };
            if (result.resultCode == 1)
            {
                ret.data = JsonConvert.DeserializeObject<DataOfUserDetail>(AES.NewString(AES.DecryptBase64(result.data.data, code)))!;
                // The plain-text password from the model overwrites whatever the decrypted account
                // held in this field.
                ret.data.password = model.password;
                Applicate.MyAccount = ret.data;
            }
            return ret;
        }
    }
}
