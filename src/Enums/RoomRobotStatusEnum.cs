namespace MiriNo.Enums
{
    /// <summary>
    /// 群机器人开关状态
    /// </summary>
    public enum RoomRobotStatusEnum
    {
        Off = 0,
        On = 1,
    }
}
