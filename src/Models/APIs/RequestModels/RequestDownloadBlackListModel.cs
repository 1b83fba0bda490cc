/*
 * Blacklist page request starting at page "0" with 100 entries per page, for the current account
 * read at construction.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 获取黑名单列表模型请求
    /// </summary>
    public class RequestDownloadBlackListModel:ApiRequest
    {
        public string pageIndex { get; set; } = "0";
        public string pageSize { get; set; } = "100";
        public string userId { get; set; } = Applicate.MyAccount.userId;
    }
}
