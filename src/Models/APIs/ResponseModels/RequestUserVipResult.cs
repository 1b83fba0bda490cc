/*
 * VIP application response; data nests per-category values, level is an int, and the remaining
 * fields, birthday and deposit included, are strings.
 */
using Newtonsoft.Json;

namespace MiriNo.Models.APIs.ResponseModels
{
    /// <summary>
    /// 申请用户VIP模型
    /// </summary>
    public class RequestUserVipResult
    {
        public Data data { get; set; }
        public int level { get; set; }
        public string userIntro { get; set; }
        public string loginName { get; set; }
        public string deposit { get; set; }
        public string userAgent { get; set; }
        public string win { get; set; }
        public string oldAccount { get; set; }
        public string birthday { get; set; }

        public class Data
        {
            /// <summary>
            /// Each JsonProperty binds a Chinese JSON key to an English-named property, so the
            /// properties may be renamed freely but the attribute text must keep matching the
            /// server key.
            /// </summary>
            [JsonProperty("老虎机")] public string Slot { get; set; }

            [JsonProperty("真人")] public string Live { get; set; }

            [JsonProperty("棋牌")] public string Chess { get; set; }

            [JsonProperty("体育")] public string Sport { get; set; }

            [JsonProperty("捕鱼")] public string Fish { get; set; }

            [JsonProperty("彩票")] public string Lottery { get; set; }

            [JsonProperty("电竞")] public string Dj { get; set; }

        }
    }
}
