namespace MiriNo.Helpers.secure
{
    /// <summary>
    /// 参数拼接
    /// </summary>
    public static class Parameter
    {
        /// <summary>
        /// 各值按键的序数顺序连接
        /// </summary>
        public static string JoinValues(Dictionary<string, string> dic) => string.Concat(dic.OrderBy(p => p.Key, StringComparer.Ordinal).Select(p => p.Value));
    }
}
