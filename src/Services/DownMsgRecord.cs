namespace MiriNo.Services
{
    /// <summary>
    /// 聊天记录下载（聊天框持有，尚无成员）
    /// </summary>
    public class DownMsgRecord
    {
    }
}

namespace MiriNo.Services.Interface
{
    /// <summary>
    /// 文件下载服务（尚无实现）
    /// </summary>
    public interface IDownloadService
    {
    }
}
