/*
 * Converts between DateTime values and Unix timestamps in seconds or milliseconds, and formats
 * second timestamps as local time.
 */
namespace MiriNo.Helpers
{
    /// <summary>
    /// 时间戳工具（Unix 时间，秒或毫秒）
    /// </summary>
    public static class TimeHelper
    {
        public static long CurrentTimeMillis() => DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

        public static int CurrentIntTime() => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>
        /// 本地时间转时间戳；isMillis 为 true 时返回毫秒，否则返回秒
        /// </summary>
        public static double DatetimeToStamp(DateTime time, bool isMillis)
        {
            // Local and unspecified times use the local offset.
            var ms = new DateTimeOffset(time).ToUnixTimeMilliseconds();
            // Integer division drops the fraction, so 1700000000999 ms gives 1700000000.
            return isMillis ? ms : ms / 1000;
        }

        /// <summary>
        /// 秒级时间戳格式化为本地时间
        /// </summary>
        public static string FormatTime(long time, string format) => DateTimeOffset.FromUnixTimeSeconds(time).LocalDateTime.ToString(format);
    }
}
