using System.Text.RegularExpressions;

namespace MiriNo.Helpers;

/// <summary>
/// 正则表达式集中管理类。
/// 使用 GeneratedRegex 源代码生成器在编译时生成 Regex 实现，
/// 所有 Regex 实例均为静态、线程安全、无锁。
/// </summary>
/// <example>
/// <code>
/// // 使用可复用的正则实例
/// if (RegexHelper.HyperLinkRegex().IsMatch(input)) { ... }
/// 
/// // 流式无分配匹配（性能最优）
/// foreach (var match in RegexHelper.HyperLinkRegex().EnumerateMatches(input))
/// {
///     var matchSpan = input.AsSpan(match.Index, match.Length);
/// }
/// </code>
/// </example>
public static partial class RegexHelper
{
    #region HTML/XML 编码

    /// <summary>
    /// Both [^&lt;]* runs are greedy, so group 1 ends at the last quote before the next '&lt;', not
    /// the first. For content="text/html; charset=utf-8" group 1 is utf-8. For &lt;meta
    /// charset="utf-8" /&gt; it is "utf-8 with the opening quote included. Callers must trim quotes
    /// from the value. The match stays inside one tag because neither run can cross a '&lt;'.
    /// IgnoreCase lets META and Charset match too.
    /// </summary>
    [GeneratedRegex(@"<meta[^<]*charset=([^<]*)[""']", RegexOptions.IgnoreCase)]
    public static partial Regex MetaCharsetRegex();

    #endregion
    #region URL/超链接

    /// <summary>匹配 HTTP/HTTPS 超链接。</summary>
    [GeneratedRegex(@"(http|https)://[^\s]+")]
    public static partial Regex HyperLinkRegex();

    #endregion
    #region 流模式
    [GeneratedRegex(@"(( https?://\S+ )|\[.*?\]|[^\s\[\]]+|\s+)")]
    public static partial Regex PartPatternRegex();
    #endregion
    #region Unicode 安全

    /// <summary>匹配控制字符和组合变音符号等危险 Unicode 码点。</summary>
    [GeneratedRegex(@"[\u0000-\u001F\u007F-\u009F\u0300-\u036F\u1AB0-\u1AFF\u20D0-\u20FF\uFE20-\uFE2F\u1DC0-\u1DFF\uA000-\uA48F\uA490-\uA4CF]")]
    public static partial Regex DangerousUnicodeRegex();

    #endregion

    #region 数字验证

    /// <summary>匹配有效数字（正负整数及小数）。</summary>
    [GeneratedRegex(@"^[+-]?\d*[.]?\d*$")]
    public static partial Regex NumericRegex();

    /// <summary>匹配整数（正负）。</summary>
    [GeneratedRegex(@"^[+-]?\d*$")]
    public static partial Regex IntegerRegex();

    /// <summary>匹配无符号数字（非负整数及小数）。</summary>
    [GeneratedRegex(@"^\d*[.]?\d*$")]
    public static partial Regex UnsignNumericRegex();

    /// <summary>匹配 0-9 的单个数字。</summary>
    [GeneratedRegex(@"^\d{1}$")]
    public static partial Regex SingleDigitRegex();

    #endregion

    #region 文本格式化

    /// <summary>匹配字母、数字和中文以外的字符。</summary>
    [GeneratedRegex(@"[^0-9a-zA-Z\u4e00-\u9fa5]")]
    public static partial Regex NonAlphanumericChineseRegex();

    #endregion

    #region 消息内容 / 表情 / 图片

    /// <summary>匹配方括号包围的表情文本。</summary>
    [GeneratedRegex(@"(\[.*?\])")]
    public static partial Regex EmojiPatternRegex();

    /// <summary>将消息内容分割为 URL、表情标记和纯文本段。</summary>
    [GeneratedRegex(@"(https?://\S+|\[.*?\]|[^\s\[\]]+|\s+)")]
    public static partial Regex MessageContentSplitRegex();

    /// <summary>将文本按换行符分割。</summary>
    [GeneratedRegex(@"\n", RegexOptions.IgnoreCase)]
    public static partial Regex NewLineSplitRegex();

    /// <summary>匹配 2-4 位数字 x 2-4 位数字格式（如 200x200）。</summary>
    [GeneratedRegex(@"(\d{2,4})x(\d{2,4})", RegexOptions.Compiled)]
    public static partial Regex ImageSizeRegex();

    #endregion

    #region HTML 实体反转义

    /// <summary>Html 实体反转义专用正则集合。</summary>
    public static partial class HtmlEntityRegex
    {
        /// <summary>匹配 &quot; 和 &#34;。</summary>
        [GeneratedRegex(@"&(quot|#34);", RegexOptions.None)]
        public static partial Regex QuoteRegex();

        /// <summary>匹配 &amp; 和 &#38;。</summary>
        [GeneratedRegex(@"&(amp|#38);", RegexOptions.IgnoreCase)]
        public static partial Regex AmpersandRegex();

        /// <summary>匹配 &lt; 和 &#60;。</summary>
        [GeneratedRegex(@"&(lt|#60);", RegexOptions.IgnoreCase)]
        public static partial Regex LessThanRegex();

        /// <summary>匹配 &gt; 和 &#62;。</summary>
        [GeneratedRegex(@"&(gt|#62);", RegexOptions.IgnoreCase)]
        public static partial Regex GreaterThanRegex();

        /// <summary>匹配 &nbsp; 和 &#160;。</summary>
        [GeneratedRegex(@"&(nbsp|#160);", RegexOptions.IgnoreCase)]
        public static partial Regex NonBreakingSpaceRegex();

        /// <summary>匹配 &iexcl; 和 &#161;。</summary>
        [GeneratedRegex(@"&(iexcl|#161);", RegexOptions.IgnoreCase)]
        public static partial Regex InvertedExclamationRegex();

        /// <summary>匹配 &cent; 和 &#162;。</summary>
        [GeneratedRegex(@"&(cent|#162);", RegexOptions.IgnoreCase)]
        public static partial Regex CentRegex();

        /// <summary>匹配 &pound; 和 &#163;。</summary>
        [GeneratedRegex(@"&(pound|#163);", RegexOptions.IgnoreCase)]
        public static partial Regex PoundRegex();

        /// <summary>匹配 &copy; 和 &#169;。</summary>
        [GeneratedRegex(@"&(copy|#169);", RegexOptions.IgnoreCase)]
        public static partial Regex CopyrightRegex();

        /// <summary>匹配 &#数字; 格式。</summary>
        [GeneratedRegex(@"&#(\d+);", RegexOptions.IgnoreCase)]
        public static partial Regex NumericEntityRegex();
    }

    #endregion
}
