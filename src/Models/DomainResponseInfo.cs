using System;

namespace MiriNo.Models
{
    /// <summary>
    /// 域名响应信息
    /// </summary>
    public class DomainResponseInfo
    {
        /// <summary>
        /// 域名地址
        /// </summary>
        public string DomainUrl { get; set; } = string.Empty;

        /// <summary>
        /// 响应时间（毫秒）
        /// </summary>
        public long ResponseTimeMs { get; set; }

        /// <summary>
        /// 是否响应成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 响应数据
        /// </summary>
        public string? ResponseData { get; set; }

        /// <summary>
        /// 请求时间
        /// </summary>
        public DateTime RequestTime { get; set; }

        /// <summary>
        /// 错误信息
        /// </summary>
        public string? ErrorMessage { get; set; }

        /// <summary>
        /// 配置数据
        /// </summary>
        public ConfigData? Data { get; set; }

        /// <summary>
        /// 是否为快速响应（500ms以内）
        /// </summary>
        public bool IsFastResponse => ResponseTimeMs <= 500;

        /// <summary>
        /// 是否为慢速响应（超过10秒）
        /// </summary>
        public bool IsSlowResponse => ResponseTimeMs > 10000;
    }
}
