/*
 * Wraps the two blacklist endpoints: fetching the blocked users as friend entities, and removing
 * one user from the list. Both calls go through the shared GetApiAsync helper with an endpoint
 * path and the request model.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Models.Entities;

namespace MiriNo.Services
{
    /// <summary>
    /// 黑名单
    /// </summary>
    public class BlackListService
    {
        private readonly IHttpClientFactory _httpClientFactory;

        public BlackListService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
        }

        /// <summary>
        /// The parsed response is handed back unchanged. Unlike the friend list, this list is not
        /// written to the local store.
        /// </summary>
        public Task<ApiResponse<List<FriendEntity>>?> RequestDownloadBlackList(RequestDownloadBlackListModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse<List<FriendEntity>>>("friends/blacklist", model);

        /// <summary>
        /// 移出黑名单
        /// </summary>
        public Task<ApiResponse?> RequestUnBanFriend(RequestUnBanFriendModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse>("friends/blacklist/delete", model);
    }
}
