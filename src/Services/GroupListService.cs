/*
 * Wraps the group (room) endpoints: listing joined groups, creating a group, searching public
 * groups and joining one. SaveGroup maps a returned room into a FriendEntity row, so groups are
 * stored in the same local table as friends and show up in the same lists.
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
    /// 群列表：我加入的群、建群、搜索与加入公开群；群以 IsGroup = 1 存入本地好友表（UserId 为群 jid）
    /// </summary>
    public class GroupListService
    {
        private readonly IHttpClientFactory _httpClientFactory;
        /// <summary>
        /// Only SaveGroup writes to this repository.
        /// </summary>
        private readonly IFriendRepo _friendRepo;

        /// <summary>
        /// Both dependencies are resolved at construction, and GetRequiredService throws if either
        /// one is not registered.
        /// </summary>
        public GroupListService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
            _friendRepo = provider.GetRequiredService<IFriendRepo>();
        }

        /// <summary>
        /// 我加入的群
        /// </summary>
        public Task<ApiMultiResponse<RequestRoomResult>?> RequestRoomList(ApiRequest model) =>
            _httpClientFactory.GetApiAsync<ApiMultiResponse<RequestRoomResult>>("room/list", model);

        /// <summary>
        /// 建群，text 为成员 userId（逗号分隔）
        /// </summary>
        public Task<ApiResponse<RequestRoomResult>?> RequestCreateRoom(RequestCreateRoomModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse<RequestRoomResult>>("room/add", model);

        /// <summary>
        /// 按群名搜索公开群
        /// </summary>
        public Task<ApiMultiResponse<RequestRoomResult>?> RequestSearchRoom(RequestSearchRoomModel model) =>
            _httpClientFactory.GetApiAsync<ApiMultiResponse<RequestRoomResult>>("room/search", model);

        /// <summary>
        /// 加入公开群
        /// </summary>
        public Task<ApiResponse<RequestRoomResult>?> RequestJoinRoom(RequestJoinRoomModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse<RequestRoomResult>>("room/join", model);

        /// <summary>
        /// 存入本地群列表
        /// </summary>
        public FriendEntity SaveGroup(RequestRoomResult room)
        {
            // IsGroup = 1 is what separates group rows from friend rows in the shared table.
            // Status is set to 2 for every saved group, and the room's jid becomes the row's
            // UserId.
            var group = new FriendEntity { UserId = room.jid, NickName = room.name, Description = room.desc, IsGroup = 1, Status = 2 };
            _friendRepo.InsertOrUpdate(group);
            // The saved entity is returned, which lets MultiSendService map a room list directly
            // into a list of FriendEntity.
            return group;
        }
    }
}
