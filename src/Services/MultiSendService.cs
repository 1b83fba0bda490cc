/*
 * Supports bulk sending by gathering the friends and joined groups a message can go to, and by
 * reading the bulk-send history. Targets are loaded through FriendListService and
 * GroupListService, so both lists are also written to the local store.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Models.Entities;

namespace MiriNo.Services
{
    /// <summary>
    /// 群发：可选的好友与群，以及群发记录
    /// </summary>
    public class MultiSendService
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly FriendListService _friendListService;
        private readonly GroupListService _groupListService;

        public MultiSendService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
            _friendListService = provider.GetRequiredService<FriendListService>();
            _groupListService = provider.GetRequiredService<GroupListService>();
        }

        /// <summary>
        /// 从服务器取好友与我加入的群（都存入本地）
        /// </summary>
        public async Task<(List<FriendEntity> Friends, List<FriendEntity> Groups)> LoadFriendsAndGroups()
        {
            // The two requests run one after the other; the friends are stored locally before the
            // room list is requested.
            var friends = await _friendListService.RequestFriendList(new RequestFriendListModel());
            var rooms = await _groupListService.RequestRoomList(new ApiRequest());
            // A null response or missing data gives an empty list rather than null. Each room is
            // saved through SaveGroup and comes back as a FriendEntity, so friends and groups have
            // the same shape. Friends are taken from data whatever the resultCode is.
            return (friends?.data ?? [], rooms?.data?.Select(_groupListService.SaveGroup).ToList() ?? []);
        }

        /// <summary>
        /// 群发记录列表
        /// </summary>
        public Task<ApiMultiResponse<RequestMultiSendResult>?> RequestMultiSendRecords(RequestMultiSendRecordsModel model) =>
            _httpClientFactory.GetApiAsync<ApiMultiResponse<RequestMultiSendResult>>("user/multiSend/list", model);

        /// <summary>
        /// 一条群发记录（含接收者名）
        /// </summary>
        public Task<ApiResponse<RequestMultiSendResult>?> RequestGetSendMsgRecord(RequestGetSendMsgRecordModel model) =>
            _httpClientFactory.GetApiAsync<ApiResponse<RequestMultiSendResult>>("user/multiSend/get", model);
    }
}
