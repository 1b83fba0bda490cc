using System.Security.Cryptography;
using System.Text;

namespace MiriNo.Helpers.secure
{
    /// <summary>
    /// AES（ECB，PKCS7 填充，16 字节密钥）
    /// </summary>
    public static class AES
    {
        /// <summary>
        /// 加密 UTF-8 文本，Base64
        /// </summary>
        public static string EncryptBase64(string text, byte[] key)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(text), PaddingMode.PKCS7));
        }

        /// <summary>
        /// 解密 Base64 密文
        /// </summary>
        public static byte[] DecryptBase64(string base64, byte[] key)
        {
            using var aes = Aes.Create();
            aes.Key = key;
            return aes.DecryptEcb(Convert.FromBase64String(base64), PaddingMode.PKCS7);
        }

        /// <summary>
        /// 字节转 UTF-8 文本
        /// </summary>
        public static string NewString(byte[] bytes) => Encoding.UTF8.GetString(bytes);
    }
}
