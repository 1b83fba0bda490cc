/*
 * Values 1 and 2 are explicit, so reordering the members keeps them.
 */
namespace MiriNo.Enums
{
    /// <summary>
    /// 群机器人类型：关键词回复或定时发送
    /// </summary>
    public enum RoomRobotTypeEnum
    {
        Keyword = 1,
        Timer = 2,
    }
}
