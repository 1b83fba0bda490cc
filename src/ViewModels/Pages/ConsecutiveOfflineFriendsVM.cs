namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// 连续离线好友（聊天框持有，尚无成员）
    /// </summary>
    public class ConsecutiveOfflineFriendsVM
    {
    }
}
