namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 获取用户设置
    /// </summary>
    public class RequestUserSettingsModel : RequestUserModel
    {
    }

    /// <summary>
    /// 获取用户是否在线
    /// </summary>
    public class RequestUserOnlineModel : RequestUserModel
    {
    }
}
