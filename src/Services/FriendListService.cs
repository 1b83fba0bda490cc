/*
 * Collects the friend-related API endpoints: friend and friend-group lists; creating, renaming,
 * reordering, moving and deleting groups; deleting, blocking, searching and adding users; the
 * new-friends list; and user labels. Most methods pass the server response straight through. Only
 * the friend list also writes the returned friends into the local repository. Calls whose reply
 * carries no data share the private Get helper, while calls with typed data call GetApiAsync with
 * their own response type.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Models.Entities;
using MiriNo.Repositories;

namespace MiriNo.Services
{
    /// <summary>
    /// 好友：好友与分组列表、加好友、删除、拉黑、搜索、新的朋友
    /// </summary>
    public class FriendListService
    {
        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// Local friend store; only RequestFriendList writes to it in this class.
        /// </summary>
        private readonly IFriendRepo _friendRepo;

        public FriendListService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
            _friendRepo = provider.GetRequiredService<IFriendRepo>();
        }

        /// <summary>
        /// Shared path for every endpoint whose reply has no data; it fixes the response type to
        /// the plain ApiResponse.
        /// </summary>
        private Task<ApiResponse?> Get(string path, ApiRequest model) => _httpClientFactory.GetApiAsync<ApiResponse>(path, model);

        /// <summary>
        /// 好友列表，成功时存入本地
        /// </summary>
        public async Task<ApiResponse<List<FriendEntity>>?> RequestFriendList(RequestFriendListModel model)
        {
            var res = await _httpClientFactory.GetApiAsync<ApiResponse<List<FriendEntity>>>("friends/list", model);
            // Friends are stored only when resultCode is 1, so a null response or any other code
            // leaves local data untouched. This step only inserts or updates rows; nothing here
            // removes friends that the server no longer returns.
            if (res?.resultCode == 1) res.data.ForEach(f => _friendRepo.InsertOrUpdate(f));
            // The response is returned in every case, so callers must check resultCode themselves.
            return res;
        }

        /// <summary>
        /// 好友分组列表
        /// </summary>
        public Task<ApiResponse<List<RequestFriendGroupListResult>>?> RequestFriendGroupList(ApiRequest model) =>
            _httpClientFactory.GetApiAsync<ApiResponse<List<RequestFriendGroupListResult>>>("friendGroup/list", model);

        /// <summary>
        /// 新建（无 groupId）或重命名分组
        /// </summary>
        public Task<ApiResponse?> RequestSaveOrUpdateFriendGroup(RequestSaveOrUpdateFriendGroupModel model) => Get("friendGroup/save", model);

        /// <summary>
        /// Reorders the user's own groups; FriendListVM sends their ids joined by commas, in
        /// display order.
        /// </summary>
        public Task<ApiResponse?> RequestChangeFriendGroupOrder(RequestChangeFriendGroupOrderModel model) => Get("friendGroup/order", model);

        /// <summary>
        /// 移动好友到分组，groupId 为空时移出所有分组
        /// </summary>
        public Task<ApiResponse?> RequestMoveToFriendGroup(RequestMoveToFriendGroupModel model) => Get("friendGroup/move", model);

        /// <summary>
        /// Only the server is changed here; FriendListVM reloads the tree afterwards.
        /// </summary>
        public Task<ApiResponse?> RequestDeleteFriendGroup(RequestDeleteFriendGroupModel model) => Get("friendGroup/delete", model);

        /// <summary>
        /// Only the server is changed here; the caller removes the local friend row and the chat
        /// history itself.
        /// </summary>
        public Task<ApiResponse?> RequestDeleteFriend(RequestDeleteFriendModel model) => Get("friends/delete", model);

        /// <summary>
        /// 加入黑名单
        /// </summary>
        public Task<ApiResponse?> RequestBanFriend(RequestBanFriendModel model) => Get("friends/blacklist/add", model);

        /// <summary>
        /// 按账号、id 或昵称搜索用户
        /// </summary>
        public Task<ApiResponse<List<SearchFriendResult>>?> RequestFriendsByAccount(RequestFriendsByAccountModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse<List<SearchFriendResult>>>("user/search", model);

        /// <summary>
        /// 加好友或通过验证：1 已成为好友，2 等待对方验证，3 已是好友，1100802 被对方拉黑
        /// </summary>
        public Task<ApiResponse?> RequestAddFriend(RequestAddFriendModel model) => Get("friends/add", model);

        /// <summary>
        /// 新的朋友：别人对我的最近一次操作
        /// </summary>
        public Task<ApiResponse<List<VerifingFriendEntity>>?> RequestNewFriendList(RequestNewFriendListModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse<List<VerifingFriendEntity>>>("friends/newFriend/list", model);

        /// <summary>
        /// The labels come back as plain strings; NewFriendsServices forwards its requests to this
        /// method.
        /// </summary>
        public Task<ApiResponse<List<string>>?> RequestUserLabelList(RequestUserLabelListModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse<List<string>>>("user/label/list", model);
    }
}
