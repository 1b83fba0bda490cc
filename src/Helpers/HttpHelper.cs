/*
 * Signs request parameters with an HMAC and appends them, URL-encoded, to an address.
 */
using MiriNo.Helpers.secure;

namespace MiriNo.Helpers
{
    /// <summary>
    /// 请求参数的签名与拼接
    /// </summary>
    public static class HttpHelper
    {
        private const string ApiKey = "MiriNo";

        /// <summary>
        /// 签名：补 salt（毫秒时间，已有则沿用），secret = Base64(HMAC-MD5(MD5(ApiKey), ApiKey + 各值按键序连接))
        /// </summary>
        public static Dictionary<string, string> Build(Dictionary<string, string> dic, bool sign = true)
        {
            if (!sign) return dic;
            // TryAdd keeps a salt that is already present instead of replacing it.
            dic.TryAdd("salt", TimeHelper.CurrentTimeMillis().ToString());
            // The salt is added first so that it is signed. For example, {a:1, salt:5} in ordinal
            // key order signs the text MiriNo15.
            dic["secret"] = MAC.EncodeBase64(ApiKey + Parameter.JoinValues(dic), MD5.Encrypt(ApiKey));
            return dic;
        }

        /// <summary>
        /// 把参数 URL 编码后拼到地址后（null 作空串）
        /// </summary>
        public static string AppendParams(string url, Dictionary<string, string> dic) =>
            url + "?" + string.Join("&", dic.Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value ?? "")));
    }
}
