using System.Text;

namespace MiriNo.Helpers.secure
{
    /// <summary>
    /// MD5 摘要
    /// </summary>
    public static class MD5
    {
        /// <summary>
        /// 摘要字节（UTF-8）
        /// </summary>
        public static byte[] Encrypt(string text) => System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(text));

        /// <summary>
        /// 摘要的小写十六进制
        /// </summary>
        public static string MD5Hex(string text) => Convert.ToHexStringLower(Encrypt(text));
    }
}
