/*
 * Group announcement data: an id and its text.
 */
namespace MiriNo.Models
{
    /// <summary>
    /// 群公告
    /// </summary>
    public class GroupNotice
    {
        public string id { get; set; }
        public string text { get; set; }
    }
}
