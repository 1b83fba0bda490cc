/*
 * Keyword rule for a group robot: a key mapped to a value, with type, status and remark all kept
 * as strings.
 */
namespace MiriNo.Models
{
    /// <summary>
    /// 群机器人关键字
    /// </summary>
    public class RoomRobot
    {
        public string id { get; set; }
        public string key { get; set; }
        public string value { get; set; }
        public string type { get; set; }
        public string status { get; set; }
        public string remark { get; set; }
        /// <summary>
        /// 定时任务只执行一次（1）
        /// </summary>
        public string cronOnly { get; set; }
    }
}
