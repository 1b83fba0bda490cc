using System.Security.Cryptography;
using System.Text;

namespace MiriNo.Helpers.secure
{
    /// <summary>
    /// 消息校验码
    /// </summary>
    public static class MAC
    {
        /// <summary>
        /// HMAC-MD5（UTF-8 文本），Base64
        /// </summary>
        public static string EncodeBase64(string text, byte[] key) => Convert.ToBase64String(HMACMD5.HashData(key, Encoding.UTF8.GetBytes(text)));
    }
}
