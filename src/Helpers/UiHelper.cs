/*
 * Small shared helpers: a blank-text check and a machine id that stays the same for a given
 * machine name.
 */
using System.Security.Cryptography;
using System.Text;

namespace MiriNo.Helpers
{
    /// <summary>
    /// 通用小工具
    /// </summary>
    public static class UiHelper
    {
        /// <summary>
        /// Whitespace-only text also counts as null.
        /// </summary>
        public static bool IsNull(string? value) => string.IsNullOrWhiteSpace(value);

        /// <summary>
        /// 本机标识（机器名的 MD5）
        /// </summary>
        public static string Getpcid() => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(Environment.MachineName)));
    }
}
