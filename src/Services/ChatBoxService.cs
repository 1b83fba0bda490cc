/*
 * Wraps the chat client's server API and local store behind one object that the UI layer can call.
 * Each Request method builds a string dictionary of query parameters from its model, passes it
 * through HttpHelper.Build, appends it to a path under the configured API base URL, and sends a
 * GET with the "RetryClient" named HTTP client. A 2xx reply is deserialized with Newtonsoft.Json;
 * any other status gives null, and exceptions from the request itself reach the caller. The
 * non-Request methods forward straight to the friend, message and room-member repositories. The
 * one piece of state kept between calls is the payment private key, which RequestUploadPayKey and
 * RequestPrivateKey fill in and GetPrivateKey reads.
 */
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Models.Entities;
using MiriNo.Repositories;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System.IO;
using System.Net.Http;

namespace MiriNo.Services
{
    /// <summary>
    /// One instance holds the repositories, the HTTP client factory and the cached private key.
    /// Callers that need GetPrivateKey must use the same instance that ran the key request, because
    /// the key lives in an instance field.
    /// </summary>
    public class ChatBoxService
    {
        /// <summary>
        /// Local store accessors resolved once in the constructor; the pass-through methods below
        /// call them with their arguments unchanged and add no logic of their own.
        /// </summary>
        private readonly IMessageRepo _messageRepo;
        private readonly IFriendRepo _friendRepo;
        private readonly IRoomMemberRepo _roomMemberRepo;
        private readonly IAreasRepo _areasRepo;

        /// <summary>
        /// Each network method asks this factory for a fresh client per call rather than keeping
        /// one in a field; the API calls use the client named "RetryClient", while the file upload
        /// uses the unnamed default client.
        /// </summary>
        private readonly IHttpClientFactory _httpClientFactory;

        /// <summary>
        /// Logging calls go through ?. so that a null logger makes them do nothing instead of
        /// throwing.
        /// </summary>
        private readonly ILogger<ChatBoxService> _logger;

        /// <summary>
        /// Takes the service provider instead of each dependency and resolves them eagerly here, so
        /// a missing registration fails at construction time rather than on first use.
        /// </summary>
        public ChatBoxService(IServiceProvider provider)
        {
            // GetRequiredService throws InvalidOperationException when a service is not
            // registered, so the object cannot be built with a null repository or factory.
            _messageRepo = provider.GetRequiredService<IMessageRepo>();
            _friendRepo = provider.GetRequiredService<IFriendRepo>();
            _roomMemberRepo = provider.GetRequiredService<IRoomMemberRepo>();
            _areasRepo = provider.GetRequiredService<IAreasRepo>();
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
            // The logger comes from the static App.GetService instead of the passed provider; the
            // ?. guards on each logging call keep a null result from breaking requests.
            _logger = App.GetService<ILogger<ChatBoxService>>();
        }


        /// <summary>
        /// 更新本地聊天檔名
        /// </summary>
        /// <param name="entity"></param>
        public void UpdateFilename(MessageEntity entity)
        {
            // Forwards the entity unchanged; which row is updated and which field is written
            // depend on the repository's use of the entity's keys.
            _messageRepo.UpdateFilename(entity);
        }


        /// <summary>
        /// 更新本地聊天是否有上傳到服務器
        /// </summary>
        /// <param name="entity"></param>
        public void UpdateIsUpload(MessageEntity entity)
        {
            // Same pass-through pattern as UpdateFilename, here for the upload flag on the stored
            // message.
            _messageRepo.UpdateIsUpload(entity);
        }

        /// <summary>
        /// 取得房間資料
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<RequestGetRoomResult?>> RequestGetRoom(RequestGetRoomModel model)
        {
            // Values are copied from the model as strings, so the model must already hold them in
            // wire form; pageSize, for example, arrives as a string, not an int.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "pageSize", model.pageSize },
            };
            // The dictionary returned by HttpHelper.Build replaces the one built above, and only
            // its entries become query parameters; every Request method follows this same step
            // before building its URL.
            dic = HttpHelper.Build(dic);
            // The path is appended to apiUrl by plain concatenation with no separator added, so
            // the base URL must end where the path can begin; with a base ending in "/" the result
            // ends in "/room/get" plus the query string.
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/get", dic);
            // A new client is created per call from the factory, which manages the underlying
            // handlers, so nothing is disposed here.
            var client = _httpClientFactory.CreateClient("RetryClient");
            // A network failure or timeout throws out of GetAsync and is not caught in this
            // method, so callers see an exception rather than null in that case.
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            // IsSuccessStatusCode covers statuses 200 to 299; a 404 or 500 skips reading the body
            // entirely and falls through to the null return.
            if (responseMessage.IsSuccessStatusCode)
            {
                // The null-forgiving ! only silences the compiler; if the body is the JSON literal
                // null, DeserializeObject still returns null and the caller receives it.
                return JsonConvert.DeserializeObject<ApiResponse<RequestGetRoomResult?>>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            // Callers must test for null before reading the result, since a non-2xx reply is
            // reported only this way and carries no status or message.
            return null!;
        }

        /// <summary>
        /// 刪除多人房間成員
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse> RequestDeleteMember(RequestDeleteMemberModel model)
        {
            // Sends roomId and userId to room/member/delete; the reply is read as a plain
            // ApiResponse with no typed data.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "userId", model.userId },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/member/delete", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 刪除好友
        /// </summary>
        /// <param name="friendEntity"></param>
        public void DeleteUser(FriendEntity friendEntity)
        {
            // Hands the whole entity to the repository, which picks the row by the entity's user
            // id.
            _friendRepo.DeleteByUserId(friendEntity);
        }

        /// <summary>
        /// 刪除與指定用戶的聊天記錄
        /// </summary>
        /// <param name="userId"></param>
        public void DeleteMessageByUserId(String userId)
        {
            // Builds a throwaway MessageEntity whose only set field is FromId and passes it to
            // DeleteTable; any other field on it is left at its default.
            _messageRepo.DeleteTable(new MessageEntity() { FromId = userId });
        }

        /// <summary>
        /// 刪除群聊天室
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestDeleteRoom(RequestDeleteRoomModel model)
        {
            // Sends only the token and roomId to room/delete; the pattern and null-on-failure rule
            // match RequestGetRoom.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/delete", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 查询群列表
        /// </summary>
        /// <param name="friendEntity"></param>
        /// <returns></returns>
        public List<FriendEntity> GetFriendsByIsGroup(FriendEntity friendEntity)
        {
            // Passes the caller's entity together with the fixed value 1; GetAllListByGroup
            // further down uses the same repository with 0.
            return _friendRepo.GetFriendsByIsGroup(friendEntity, 1);
        }


        /// <summary>
        /// 批量取得群成員列表
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiMultiResponse<RequestRoomMemberResult>?> RequestRoomMember(RequestRoomMemberModel model)
        {

            // Unlike most calls here, the reply is read as ApiMultiResponse, the list-shaped
            // wrapper, with RequestRoomMemberResult items.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/member/list", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiMultiResponse<RequestRoomMemberResult>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 邀请成员入群（text 为用户 id，逗号分隔）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestUpdateRoomMember(RequestUpdateRoomMemberModel model)
        {

            // Shares the room/member/update path with RequestBannedMember and
            // RequestUpdateGroupNickName; only the extra key differs, here text, there talkTime or
            // userId with nickname.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "text", model.text },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/member/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 批量獲取用戶是否在線
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<int>?> RequestUserOnline(RequestUserOnlineModel model)
        {

            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "userId", model.userId },
            };
            // The only Request method that logs on entry; it logs just the path, not the token or
            // user ids.
            _logger?.LogDebug("user/getOnLine");

            dic = HttpHelper.Build(dic);
            // userId goes out as one string value, so a batch of users must already be joined into
            // that string by the caller.
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "user/getOnLine", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                // The reply's data is typed as int, so a body whose data is not a number fails
                // deserialization with a JsonException that reaches the caller.
                return JsonConvert.DeserializeObject<ApiResponse<int>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 查詢群聊 發群人 通知內容
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<RequestGroupInfoResult>?> RequestGroupInfo(RequestGroupInfoModel model)
        {
            // Uses room/getRoom, a different path from room/get in RequestGetRoom, and reads the
            // reply as RequestGroupInfoResult.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/getRoom", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse<RequestGroupInfoResult>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 根据 userid 获取 friend 信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public async Task<FriendEntity> GetFriendByUserId(String userId)
        {
            // Marked async without any await, so the repository lookup runs synchronously on the
            // calling thread and the result comes back as an already completed task.
            return _friendRepo.GetByUserId(userId);
        }

        /// <summary>
        /// 禁言群成員
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestBannedMember(RequestBannedMemberModel model)
        {

            // talkTime is sent as a string together with the member's userId on the shared
            // room/member/update path; RequestBannedAll sends talkTime without a userId to
            // room/update instead.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "userId", model.userId },
                { "talkTime", model.talkTime }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/member/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 刪除/銷毀本人消息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestDeleteMessage(RequestDeleteMessageModel model)
        {

            // Same path and the same five keys as RequestRecallMessage; the two differ only in the
            // result type they deserialize, so the values of type and delete in the model decide
            // what the server does.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "type", model.type },
                { "delete", model.delete },
                { "messageId", model.messageId },
                { "roomJid", model.roomJid }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "tigase/deleteMsg", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 刪除聊天內容
        /// </summary>
        /// <param name="messageEntity"></param>
        public int DeleteMessageByMessageId(MessageEntity messageEntity)
        {
            // Returns the repository's integer result unchanged, so the caller gets whatever count
            // or code DeleteData reports.
            return _messageRepo.DeleteData(messageEntity);
        }


        /// <summary>
        /// 清空与某个人或屋子成员内容
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task RequestClearMessage(RequestClearMessageModel model)
        {

            // Sends type and toUesrId, spelled as here, to tigase/emptyMyMsg; this method has no
            // result value.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "type", model.type },
                { "toUesrId", model.toUesrId },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "tigase/emptyMyMsg", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                // The body is read into a local and then dropped; the returned task completes the
                // same way on 2xx and non-2xx replies, so a caller only learns of failures that
                // throw.
                var result = await responseMessage.Content.ReadAsStringAsync();
            }

        }

        /// <summary>
        /// 更新聊天界面与某个人的聊天是否有消息，用于清空本地聊天记录
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="isClear"></param>
        public void UpdateClearMessageState(string userId, int isClear)
        {
            // isClear is passed through as given; this method adds no range check on it.
            _friendRepo.UpdateClearMessageState(userId, isClear);
        }

        /// <summary>
        /// 清空最后一条消息
        /// </summary>
        /// <param name="userId"></param>
        public void ClearLastContentByUserId(String userId)
        {
            // Calls UpdateLastContent with two empty strings and 0 for the given user id,
            // overwriting the stored last-content fields rather than deleting the friend row.
            _friendRepo.UpdateLastContent(String.Empty, String.Empty, 0, userId);
        }

        /// <summary>
        ///  设置继续聊天群的状态值
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestPublicGroup(RequestPublicGroupModel model)
        {
            // First of several methods that all send to room/update; each adds exactly one setting
            // key, here isLook, next to the token and roomId.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "isLook", model.isLook }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 全员禁言
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task RequestBannedAll(RequestBannedAllModel model)
        {
            // Posts talkTime to room/update for the whole room; like RequestClearMessage it
            // returns no result.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "talkTime", model.talkTime }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                // The body is read and discarded, so the task completes the same way whatever the
                // server answers on a 2xx reply.
                var result = await responseMessage.Content.ReadAsStringAsync();
            }

        }


        /// <summary>
        /// 群設置 是否顯示已讀數量
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestShowReadNum(RequestShowReadNumModel model)
        {
            // Sends the showRead setting through the shared room/update path; UpdateShowRead
            // stores the matching value locally.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "showRead", model.showRead }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 更新數據庫是否顯示已讀數量
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="showRead"></param>
        public void UpdateShowRead(String userId, int showRead)
        {
            // Local counterpart of RequestShowReadNum; updating the server and then this local
            // copy is left to the caller.
            _friendRepo.UpdateShowRead(userId, showRead);
        }



        /// <summary>
        /// 更改群名稱
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestUpdateGroupName(RequestUpdateGroupNameModel model)
        {
            // roomName rides on the shared room/update path; UpdateGroupName below writes the
            // local copy.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "roomName", model.roomName }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 更新群名稱 在本地數據庫
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="nickName"></param>
        public void UpdateGroupName(string userId, string nickName)
        {
            // The group's local row lives in the friend table, so the group name is written into
            // that row's nickname field keyed by the group's userId.
            _friendRepo.UpdateNickName(userId, nickName);
        }

        /// <summary>
        /// 更新群描述在本地數據庫
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="nickName"></param>
        public void UpdateDescription(string userId, string nickName)
        {
            // The second parameter is named nickName but is forwarded as the description value.
            _friendRepo.UpdateDescription(userId, nickName);
        }


        /// <summary>
        ///  設置 群描述
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestUpdateGroupDescription(RequestUpdateGroupDescriptionModel model)
        {
            // desc rides on the shared room/update path; UpdateDescription writes the local copy.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "desc", model.desc }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 更新本人於群昵稱，群主/管理員可修改其他人於群昵稱
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestUpdateGroupNickName(RequestUpdateGroupNickNameModel model)
        {
            // Sends both the target userId and the new nickname on the shared room/member/update
            // path, so one call names the member and the text to set.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "userId", model.userId },
                { "nickname", model.nickname }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/member/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 更新數據庫內群昵稱
        /// </summary>
        /// <param name="roomMember"></param>
        public void UpdateGroupNickName(RoomMemberEntity roomMember)
        {
            // Writes the nickname from the passed room-member entity; the entity must already
            // identify the member for the repository to find the row.
            _roomMemberRepo.UpdateMemberNickname(roomMember);
        }

        /// <summary>
        /// 設置是否允許成員邀請好友
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestAllowMemberInviteFriend(RequestAllowMemberInviteFriendModel model)
        {
            // allowInviteFriend is passed as a string here but stored locally as an int by
            // UpdateAllowInviteFriend, so the caller converts between the two.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "allowInviteFriend", model.allowInviteFriend }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        ///  更新本地數據庫
        /// </summary>
        /// <param name="userId"></param>
        public void UpdateAllowInviteFriend(String userId, int allowInviteFriend)
        {
            // Writes the int setting into the friend row that stands for the group, identified by
            // userId.
            _friendRepo.UpdateAllowInviteFriend(userId, allowInviteFriend);
        }

        /// <summary>
        /// 设置是否展示群成员
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestAllowShowGroupMember(RequestAllowShowGroupMemberModel model)
        {
            // showMember rides on the shared room/update path; UpdateShowMember stores it locally.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "showMember", model.showMember }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 更新本地數據庫
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="showMember"></param>
        public void UpdateShowMember(String userId, int showMember)
        {
            // Local counterpart of RequestAllowShowGroupMember, with the flag as an int.
            _friendRepo.UpdateShowMember(userId, showMember);
        }


        /// <summary>
        /// 是否已读 1已读|0未读
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool HasAnyReadMessage(MessageEntity entity)
        {
            // Returns the repository's answer for the given entity as a bool with no extra logic.
            return _messageRepo.HasAnyReadMessage(entity);
        }

        /// <summary>
        /// 设置/转让群主
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestTransferGroupOwner(RequestTransferGroupOwnerModel model)
        {
            // Sends toUserId to room/transfer; the reply carries no typed data.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "toUserId", model.toUserId }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/transfer", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 管理员任免
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestAssignGroupAdmin(RequestAssignGroupAdminModel model)
        {
            // Uses the lowercase key touserId, unlike toUserId in RequestTransferGroupOwner; the
            // key is copied from the model as it stands and type is passed through unchanged.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "touserId", model.touserId },
                { "type", model.type },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/set/admin", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 设置隐身监管员
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestAssignGroupInvisibleUser(RequestAssignGroupInvisibleUserModel model)
        {
            // Same four keys as RequestAssignGroupAdmin, including touserId, but sent to
            // room/setInvisibleGuardian.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "touserId", model.touserId },
                { "type", model.type },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/setInvisibleGuardian", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 设置离开群自动发布离去信息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestRemoveMemberNotice(RequestRemoveMemberNoticeModel model)
        {
            // isAttritionNotice rides on the shared room/update path.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "isAttritionNotice", model.isAttritionNotice },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 允许成员发起会议
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestAllowMemberConference(RequestAllowMemberConferenceModel model)
        {
            // allowConference rides on the shared room/update path; UpdateAllowMemberConference
            // stores the int locally.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "allowConference", model.allowConference },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 许成员发起会议
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="allowConference"></param>
        public void UpdateAllowMemberConference(String userId, int allowConference)
        {
            // Writes the conference flag into the group's friend row by userId.
            _friendRepo.UpdateAllowConference(userId, allowConference);
        }

        /// <summary>
        /// 允许成员发起实时语音
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestAllowMemberCourse(RequestAllowMemberCourseModel model)
        {
            // allowSpeakCourse rides on the shared room/update path; UpdateAllowMemberCourse
            // stores it locally.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "allowSpeakCourse", model.allowSpeakCourse },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 許成员发起实时语音
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="allowSpeakCourse"></param>
        public void UpdateAllowMemberCourse(String userId, int allowSpeakCourse)
        {
            // Writes the speak-course flag into the group's friend row by userId.
            _friendRepo.UpdateAllowSpeakCourse(userId, allowSpeakCourse);
        }


        /// <summary>
        /// 开启/关闭群上传文件功能
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestAllowMemberUpload(RequestAllowMemberUploadModel model)
        {
            // allowUploadFile rides on the shared room/update path; UpdateAllowMemberUpload stores
            // it locally.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "allowUploadFile", model.allowUploadFile },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// Local counterpart of RequestAllowMemberUpload, writing allowUploadFile into the friend
        /// row for userId.
        /// </summary>
        public void UpdateAllowMemberUpload(string userId, int allowUploadFile)
        {
            _friendRepo.UpdateAllowUploadFile(userId, allowUploadFile);
        }

        /// <summary>
        /// 開啟/關閉群組發送名片功能
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestAllowMemberDirectMessage(AllowMemberDirectMessageModel model)
        {
            // Despite the method and model names, the key sent is allowSendCard on the shared
            // room/update path.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "allowSendCard", model.allowSendCard },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 更新群組發送名片功能
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="allowSendCard"></param>
        public void UpdateAllowMemberDirectMessage(String userId, int allowSendCard)
        {
            // Writes allowSendCard locally through UpdateAllowSendCard, pairing with
            // RequestAllowMemberDirectMessage.
            _friendRepo.UpdateAllowSendCard(userId, allowSendCard);
        }

        /// <summary>
        ///  设置是否需要邀请确认
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestGroupInviteConfirm(RequestGroupInviteConfirmModel model)
        {
            // isNeedVerify rides on the shared room/update path; UpdateGroupInviteConfirm stores
            // it locally.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "isNeedVerify", model.isNeedVerify },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 更新数据库
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="isNeedVerify"></param>
        public void UpdateGroupInviteConfirm(string userId, int isNeedVerify)
        {
            // Writes isNeedVerify into the group's friend row by userId.
            _friendRepo.UpdateNeedVerify(userId, isNeedVerify);
        }


        /// <summary>
        ///  刪除群公告
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestDeleteGroupNotice(RequestDeleteGroupNoticeModel model)
        {
            // Sends noticeId to room/notice/delete; it is the only notice call with its own path.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "noticeId", model.noticeId },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/notice/delete", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 发布群公告
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<RequestAddGroupNoticeResult>?> RequestAddGroupNotice(RequestAddGroupNoticeModel model)
        {
            // Posting a notice uses the shared room/update path with a notice key, and the reply
            // is typed with RequestAddGroupNoticeResult so the caller can read what the server
            // returns for it.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "roomId", model.roomId },
                { "notice", model.notice },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/update", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse<RequestAddGroupNoticeResult>?>(await responseMessage.Content.ReadAsStringAsync());
            }
            return null!;
        }


        /// <summary>
        /// 撤回消息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestRecallMessage(RequestRecallMessageModel model)
        {
            // Same path and keys as RequestDeleteMessage; the model's type and delete values carry
            // the difference.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "type", model.type },
                { "delete", model.delete },
                { "messageId", model.messageId },
                { "roomJid", model.roomJid },

            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "tigase/deleteMsg", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse<ApiResponse>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 根據消息取得好友資料
        /// </summary>
        /// <param name="messageEntity"></param>
        /// <returns></returns>
        public async Task<FriendEntity> GetFriend(MessageEntity messageEntity)
        {
            // Asks the message repository, not the friend repository, to find the friend that
            // belongs to the given message; it runs synchronously despite the async signature.
            return _messageRepo.GetFriend(messageEntity);
        }


        /// <summary>
        /// 修改好友备注/描述
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestUpdateRemarkName(RequestUpdateRemarkNameModel model)
        {

            // remarkName and describe are both put in first, possibly as null, and then removed
            // below when null.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "toUserId", model.toUserId },
                { "remarkName", model.remarkName },
                { "describe", model.describe }
            };
            // Dropping null entries before Build means a null remark or description is left out of
            // the query rather than passed on as a null value; with remarkName "A" and describe
            // null, only toUserId and remarkName go out beside the token.
            if (model.remarkName == null)
            {
                dic.Remove("remarkName");
            }
            if (model.describe == null)
            {
                dic.Remove("describe");
            }

            // Build runs after the removals, so it only sees the keys that hold values.
            dic = HttpHelper.Build(dic);

            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "friends/remark", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 更新数据库内备注
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="remarkName"></param>
        public void UpdateRemarkName(string userId, String remarkName)
        {
            // Local counterpart for the remark name only; UpdateDescribe handles the description.
            _friendRepo.UpdateRemarkName(userId, remarkName);
        }

        /// <summary>
        /// Local counterpart of the describe field sent by RequestUpdateRemarkName, keyed by
        /// userId.
        /// </summary>
        public void UpdateDescribe(string userId, String describe)
        {
            _friendRepo.UpdateDescribe(userId, describe);
        }

        /// <summary>
        /// 用戶
        /// </summary>
        /// <returns></returns>
        public List<FriendEntity> GetAllListByGroup()
        {
            // Same repository method family as GetFriendsByIsGroup, called here with 0 instead of
            // 1.
            return _friendRepo.GetAllListByGroup(0);
        }

        /// <summary>
        /// Forwards the room-member entity to the repository, which writes its role.
        /// </summary>
        public void UpdateRole(RoomMemberEntity roomMemberEntity)
        {
            _roomMemberRepo.UpdateRole(roomMemberEntity);
        }

        /// <summary>
        /// 取得聊天室列表
        /// </summary>
        /// <returns></returns>
        public async Task<List<FriendEntity>> GetFriendAndGroupList()
        {
            // Unlike the other local reads, this one awaits the repository, so the list loads
            // asynchronously.
            return await _friendRepo.GetFriendAndGroupList();
        }

        /// <summary>
        /// 根據房間ID獲取成員信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public RoomMemberEntity GetRoomMember(RoomMemberEntity entity)
        {
            // Returns the repository's match for the entity; what comes back when nothing matches
            // is decided by the repository.
            return _roomMemberRepo.GetRoomMember(entity);
        }

        /// <summary>
        /// 取得 message
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>

        public MessageEntity GetMessageEntity(MessageEntity entity)
        {
            // Pass-through lookup of a stored message by the fields set on the given entity.
            return _messageRepo.GetMessageEntity(entity);
        }


        /// <summary>
        ///  获取码
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<RequestGetCodeResult>?> RequestGetCode(RequestGetCodeModel model)
        {
            // Sends language, mac and salt with the token to transaction/getCode; the typed reply
            // is RequestGetCodeResult.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "language", model.language },
                { "mac", model.mac },
                { "salt", model.salt },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "transaction/getCode", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse<RequestGetCodeResult>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 发红包
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<RequestSendRedEnvelopeResult>?> RequestSendRedEnvelope(RequestSendRedEnvelopeModel model)
        {
            // Sends codeId, salt, language and an already prepared data string to the v3 send
            // path; this method builds none of those values itself.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "codeId", model.codeId },
                { "salt", model.salt },
                { "language", model.language},
                { "data", model.data },
            };


            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "redPacket/sendRedPacket/v3", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse<RequestSendRedEnvelopeResult>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// Holds the decoded bytes of the payment private key between calls; it is written only by
        /// RequestUploadPayKey and RequestPrivateKey, and the most recent successful write wins.
        /// </summary>
        byte[] _privateKey;

        /// <summary>
        /// 支付私钥：RequestPrivateKey 取回或 RequestUploadPayKey 上传后才有，之前为 null
        /// </summary>
        public byte[] GetPrivateKey()
        {
            // Returns the field directly, with no check and no request, so its value depends on
            // which key call has already finished on this instance.
            return _privateKey;
        }


        /// <summary>
        /// 上传支付密钥
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestUploadPayKey(RequestUploadPayKeyModel model)
        {
            // Sends both halves of the key pair, the mac and the language with the token to
            // authkeys/uploadPayKey.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "language", model.language },
                { "privateKey", model.privateKey },
                { "publicKey", model.publicKey },
                { "mac", model.mac },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "authkeys/uploadPayKey", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                var result = JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync());
                // The cache is set only when the reply's resultCode equals 1; with resultCode 0 or
                // a null reply it keeps its earlier value. privateKey must be valid Base64, or
                // Convert.FromBase64String throws FormatException after the upload has already
                // succeeded.
                if (result?.resultCode == 1) _privateKey = Convert.FromBase64String(model.privateKey);
                return result!;
            }
            return null!;
        }


        /// <summary>
        /// Fetches the payment private key from authkeys/getPayPrivateKey, caches it in decoded
        /// form and still returns the full reply.
        /// </summary>
        public async Task<ApiResponse<RequestPrivateKeyResult>?> RequestPrivateKey(RequestPrivateKeyModel model)
        {
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "language", model.language },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "authkeys/getPayPrivateKey", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                var result = JsonConvert.DeserializeObject<ApiResponse<RequestPrivateKeyResult>?>(await responseMessage.Content.ReadAsStringAsync());
                // A null reply, null data or empty key leaves the cache unchanged instead of
                // clearing it; a non-Base64 key throws FormatException here.
                if (!string.IsNullOrEmpty(result?.data?.privateKey)) _privateKey = Convert.FromBase64String(result.data.privateKey);
                return result!;
            }
            return null!;
        }


        /// <summary>
        /// 获取钱包余额
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<RequestWalletBalanceResult>?> RequestWalletBalance(ApiRequest model)
        {
            // Sends only the token to user/getUserMoeny, spelled as here, and reads
            // RequestWalletBalanceResult.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "user/getUserMoeny", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse<RequestWalletBalanceResult>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 查看我抢到的红包
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiMultiResponse<RequestRedEnvelopeReceiveRecordsResult>?> RequestRedEnvelopeReceiveRecords(RequestRedEnvelopeReceiveRecordsModel model)
        {
            // pageIndex and pageSize are strings taken from the model; the list reply uses
            // ApiMultiResponse.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "pageIndex", model.pageIndex },
                { "pageSize", model.pageSize },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "redPacket/getRedReceiveList", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiMultiResponse<RequestRedEnvelopeReceiveRecordsResult>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 获取我发送的红包
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiMultiResponse<RequestRedEnvelopeSendRecordsResult>?> RequestRedEnvelopeSendRecords(RequestRedEnvelopeSendRecordsModel model)
        {
            // Same paging keys as the receive records call, sent to
            // redPacket/getSendRedPacketList.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "pageIndex", model.pageIndex },
                { "pageSize", model.pageSize },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "redPacket/getSendRedPacketList", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiMultiResponse<RequestRedEnvelopeSendRecordsResult>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 更新自己备注
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestUpdateRemark(RequestUpdateRemarkModel model)
        {

            // Sends toUserId and remark to user/updateRemark, a different path and key from
            // friends/remark in RequestUpdateRemarkName.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "toUserId", model.toUserId },
                { "remark", model.remark },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "user/updateRemark", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 批量发送消息
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<RequestMultiSendResult>?> RequestMultiSend(RequestMultiSendModel model)
        {
            // Both recipient keys are added first and one is removed below, so the model may carry
            // values for both without both being sent.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "toUserIds", model.toUserIds },
                { "jidArr", model.jidArr },
                { "content", model.content },
                { "type", model.type },
                { "taskDay", model.taskDay }

            };
            var path = string.Empty;
            // isGroup picks both the path and the recipient key: true removes toUserIds and sends
            // jidArr to room/sendMsg/v1, false removes jidArr and sends toUserIds to
            // friends/sendMsgs.
            if (model.isGroup)
            {
                dic.Remove("toUserIds");
                path = "room/sendMsg/v1";
            }
            else
            {
                dic.Remove("jidArr");
                path = "friends/sendMsgs";
            }

            // Build runs after the branch, so it only sees the recipient key that was kept.
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + path, dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse<RequestMultiSendResult>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// Sets message.IsFileExist for image messages by checking that the file is on disk and can
        /// be opened as a bitmap; for other message types it returns at once and leaves the flag as
        /// it was.
        /// </summary>
        public void ProcessImageExist(Message message)
        {
            // Combined test: a non-image returns with IsFileExist untouched, while an image with a
            // null, empty or blank FileName is marked false.
            if (message.Type != kWCMessageType.Image || string.IsNullOrWhiteSpace(message.FileName))
            {
                if (message.Type != kWCMessageType.Image)
                {
                    return;
                }
                message.IsFileExist = false;
                return;
            }

            // File.Exists returns false for missing files as well as for paths it cannot check,
            // and both lead to the false at the end.
            if (File.Exists(message.FileName))
            {
                try
                {
                    // The Uri constructor needs an absolute path; a relative name such as "a.png"
                    // that File.Exists found in the current directory throws UriFormatException
                    // here and is marked false by the catch.
                    var imageSource = new System.Windows.Media.Imaging.BitmapImage(new Uri(message.FileName));
                    imageSource.CreateOptions = System.Windows.Media.Imaging.BitmapCreateOptions.IgnoreImageCache;
                    message.IsFileExist = true;
                    return;
                }
                catch
                {
                    // Any exception from building or configuring the bitmap is taken to mean the
                    // image cannot be shown, so the flag is false rather than the error reaching
                    // the caller.
                    message.IsFileExist = false;
                    return;
                }
            }

            // Reached only for an image whose non-blank path does not pass File.Exists.
            message.IsFileExist = false;
        }


        /// <summary>
        /// 设置用户产品账户
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<RequestSetUserProductAccountResult>?> RequestSetUserProductAccount(RequestSetUserProductAccountModel model)
        {
            // Sends toUserId, productName and account to user/setUserProductAccount and reads
            // RequestSetUserProductAccountResult.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "toUserId", model.toUserId },
                { "productName", model.productName },
                { "account", model.account },

            };

            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "user/setUserProductAccount", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse<RequestSetUserProductAccountResult>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// Posts one local file as multipart form data to the upload server and returns the parsed
        /// file info, or null on a non-2xx reply or on any exception.
        /// </summary>
        public async Task<JsonFileinfo?> UploadFileAsync(string filePath)
        {

            try
            {
                // The using declarations keep the file stream, its content wrapper and the form
                // open until the method returns, which is after the awaited post has finished
                // sending.
                using var fileStream = File.OpenRead(filePath);
                using var fileContent = new StreamContent(fileStream);

                // The part is named "file" and carries only the file's name from the path, not its
                // directory.
                using var form = new MultipartFormDataContent
                {
                    { fileContent, "file", Path.GetFileName(filePath) },
                };

                // The base is uploadUrl, not apiUrl, and no HttpHelper.Build parameters are added
                // to this request.
                var url = Applicate.URLDATA.data.uploadUrl + "upload/UploadServlet";
                // Uses the default unnamed client instead of "RetryClient".
                var response = await _httpClientFactory.CreateClient().PostAsync(url, form);

                if (response.IsSuccessStatusCode)
                {
                    return JsonConvert.DeserializeObject<JsonFileinfo?>(await response.Content.ReadAsStringAsync())!;
                }
                return null!;
            }
            catch (Exception ex)
            {
                // File errors, such as a missing path in File.OpenRead, and network errors all end
                // up here, are logged when a logger exists, and become a null result.
                _logger?.LogError(ex, "檔案上傳失敗");
                return null!;
            }
        }


        /// <summary>
        /// 查询聊天室机器人配置
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiMultiResponse<RequestGetRoomRobotKeyMapListResult>?> RequestGetRoomRobotKeyMapList(RequestGetRoomRobotKeyMapListModel model)
        {
            // Sends jid, type and status with no access_token entry; Build receives only these
            // three keys.
            var dic = new Dictionary<string, string>
            {
                { "jid", model.jid },
                { "type", model.type },
                { "status", model.status },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/getRoomRobotKeyMapList", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiMultiResponse<RequestGetRoomRobotKeyMapListResult>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 改变聊天室机器人开关
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestSetRoomRobotSwitch(RequestSetRoomRobotSwitchModel model)
        {
            // Sends only roomId and status, again without an access_token entry.
            var dic = new Dictionary<string, string>
            {
                { "roomId", model.roomId },
                { "status", model.status },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/setRoomRobotSwitch", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 添加聊天室机器人
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<string>?> RequestAddRoomRobot(RequestAddRoomRobotModel model)
        {
            // Same eight keys and the same room/setRoomRobotKeyMap path as RequestUpdateRoomRobot;
            // the model values, such as id, are what tell the two apart.
            var dic = new Dictionary<string, string>
            {
                { "jid", model.jid },
                { "key", model.key },
                { "value", model.value },
                { "type", model.type },
                { "status", model.status },
                { "remark", model.remark },
                { "cronOnly", model.cronOnly },
                { "id", model.id },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/setRoomRobotKeyMap", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse<string>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        /// <summary>
        /// 修改聊天室机器人
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<string>?> RequestUpdateRoomRobot(RequestUpdateRoomRobotModel model)
        {
            // Identical in keys and path to RequestAddRoomRobot; only the model type differs.
            var dic = new Dictionary<string, string>
            {
                { "jid", model.jid },
                { "key", model.key },
                { "value", model.value },
                { "type", model.type },
                { "status", model.status },
                { "remark", model.remark },
                { "cronOnly", model.cronOnly },
                { "id", model.id },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/setRoomRobotKeyMap", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse<string>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }


        /// <summary>
        /// 刪除聊天室機器人
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse<string>?> RequestDeleteRoomRobot(RequestDeleteRoomRobotModel model)
        {
            // Uses the same room/setRoomRobotKeyMap path as adding and updating but sends only id,
            // jid, status and type, leaving out key, value, remark and cronOnly.
            var dic = new Dictionary<string, string>
            {
                { "id", model.id },
                { "jid", model.jid },
                { "status", model.status },
                { "type", model.type }
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "room/setRoomRobotKeyMap", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse<string>?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }

        #region 聊天
        /// <summary>
        /// 分页加载聊天记录（由新到旧）
        /// </summary>
        public List<MessageEntity> LoadRecordMsg(MessageEntity entity, int pageIndex, int pageSize)
        {
            // Returns one page of stored messages for the entity; the paging arithmetic and the
            // order are handled in the repository.
            return _messageRepo.LoadRecordMsg(entity, pageIndex, pageSize);
        }

        /// <summary>
        /// 消息改为提示（撤回）
        /// </summary>
        public int UpdateChangeTip(MessageEntity entity)
        {
            // Returns the repository's integer result for turning the stored message into a tip.
            return _messageRepo.UpdateChangeTip(entity);
        }

        /// <summary>
        /// 修改好友或群的聊天属性（type 1 置顶 2 免打扰）
        /// </summary>
        /// <param name="model"></param>
        /// <returns></returns>
        public async Task<ApiResponse?> RequestFriendSettings(RequestFriendSettingsModel model)
        {
            // type and offlineNoPushMsg are turned into strings with ToString here, unlike the
            // other methods, whose models already hold strings.
            var dic = new Dictionary<string, string>
            {
                { "access_token", model.access_token },
                { "userId", model.userId },
                { "toUserId", model.friend.UserId },
                { "type", model.type.ToString() },
                { "offlineNoPushMsg", model.offlineNoPushMsg.ToString() },
            };
            dic = HttpHelper.Build(dic);
            var url = HttpHelper.AppendParams(Applicate.URLDATA.data.apiUrl + "friends/settings", dic);
            var client = _httpClientFactory.CreateClient("RetryClient");
            HttpResponseMessage responseMessage = await client.GetAsync(url);

            if (responseMessage.IsSuccessStatusCode)
            {
                return JsonConvert.DeserializeObject<ApiResponse?>(await responseMessage.Content.ReadAsStringAsync())!;
            }
            return null!;
        }
        #endregion
    }
}
