namespace MiriNo.Enums
{
    /// <summary>
    /// 自动回复类型，数值即请求的 type（6 为上线问候）
    /// </summary>
    public enum AutoReplyEnum
    {
        AddedFriend = 1,
        OnlineNotification = 2,
    }
}
