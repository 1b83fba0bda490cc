/*
 * Registers a new account. It builds the registration fields, signs them with a MAC and encrypts
 * them as JSON with AES, using one key for both. The ciphertext is sent with a timestamp salt and
 * the device id. On resultCode 1 it decrypts the returned data with the same key, fills in the
 * caller's phone, password and area code, and stores the user as Applicate.MyAccount. It then
 * starts an avatar upload if a path was given. A non-success HTTP status returns null.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Models;
using MiriNo.Helpers;
using MiriNo.Helpers.secure;
using MiriNo.API.upload;

namespace MiriNo.Services
{
    public class RegisterInfoService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public RegisterInfoService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        public async Task<ApiResponse<RequestHttpRegistResult>?> RequestHttpRegist(
            string nickname,
            string sex,
            string birthday,
            string countryId,
            string provinceId,
            string cityId,
            string? avatarPath,
            string telephone,
            string password,
            string areaCode,
            string? randCode,
            string? inviteCode)
        {
            var jsonObj = new Dictionary<string, string>
            {
                { "userType", "1" },
                { "telephone", telephone },
                { "password", MD5.MD5Hex(password) }
            };

            // With a random code, the request is marked as SMS registration and carries it as
            // smsCode.
            if (UiHelper.IsNull(randCode))
            {
                jsonObj.Add("isSmsRegister", "0");
            }
            else
            {
                jsonObj.Add("isSmsRegister", "1");
                jsonObj.Add("smsCode", randCode!);
            }

            // inviteCode is sent only when the configured registerInviteCode is 1.
            if (Applicate.URLDATA.data.registerInviteCode == 1)
            {
                jsonObj.Add("inviteCode", inviteCode!);
            }

            jsonObj.Add("areaCode", areaCode);
            jsonObj.Add("nickname", nickname);
            jsonObj.Add("sex", sex);
            jsonObj.Add("birthday", birthday);
            jsonObj.Add("xmppVersion", "1");
            jsonObj.Add("countryId", countryId);
            jsonObj.Add("provinceId", provinceId);
            jsonObj.Add("cityId", cityId);
            jsonObj.Add("serial", UiHelper.Getpcid());

            // This single timestamp feeds both the MAC input and the salt parameter, so both carry
            // the same value.
            long time = TimeHelper.CurrentTimeMillis();
            byte[] code = MD5.Encrypt("");

            // The MAC covers the joined values of every field added so far plus the time; it is
            // computed before "mac" is added, so it is not part of its own input.
            var mac = MAC.EncodeBase64(
                Parameter.JoinValues(jsonObj) + time,
                code
            );

            jsonObj.Add("mac", mac);

            // The whole dictionary, mac included, is serialized and encrypted with the same key
            // used for the MAC.
            string data = AES.EncryptBase64(
                Newtonsoft.Json.JsonConvert.SerializeObject(jsonObj),
                code
            );

            var dict = new Dictionary<string, string>
            {
                { "data", data },
                { "salt", time.ToString() },
                { "deviceId", Applicate.DEVICE_ID }
            };

            var signedDict = HttpHelper.Build(dict, false);
            var query = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "user/register/v1", signedDict);
            var httpClient = _httpClientFactory.CreateClient("RetryClient");
            var response = await httpClient.GetAsync(query);

            if (response.IsSuccessStatusCode)
            {
                var json = await response.Content.ReadAsStringAsync();
                var apiResponse = Newtonsoft.Json.JsonConvert.DeserializeObject<ApiResponse<RequestHttpRegistResult>>(json);

                // A null response also returns here, since null is not equal to 1.
                if (apiResponse?.resultCode != 1)
                {
                    return apiResponse;
                }

                // The payload inside data is ciphertext and is decrypted with the same key that
                // encrypted the request.
                var jsonStr = AES.NewString(AES.DecryptBase64(apiResponse.data!.data, code));
                var userInfo = Newtonsoft.Json.JsonConvert.DeserializeObject<DataOfUserDetail>(jsonStr);

                // These fields come from the caller's inputs, not from the decrypted response.
                userInfo.Telephone = telephone;
                userInfo.password = password;
                userInfo.areaCode = areaCode;
                Applicate.MyAccount = userInfo;

                if (!UiHelper.IsNull(avatarPath))
                {
                    // The upload is keyed by the new userId, and its outcome does not change the
                    // returned response.
                    UploadEngine.Instance.From(avatarPath).UploadAvatar(userInfo.userId!, (success) =>
                    {
                    });
                }

                return apiResponse;
            }

            return null;
        }
    }
}
