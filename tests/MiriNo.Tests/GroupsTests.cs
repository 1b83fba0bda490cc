/*
 * Tests room listing, search, joining and multi-send through GroupListService and MultiSendService
 * against the ServerFixture server, making some server calls directly through Call. Create returns
 * the jid of a new room whose member ids are joined by commas. Each test gets a new temp data
 * folder, so saved groups start empty.
 */
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Repositories;
using MiriNo.Services;
using Microsoft.Extensions.DependencyInjection;
using Xunit;
using static MiriNo.Tests.ServerFixture;

namespace MiriNo.Tests;

/// <summary>Group list, create/search/join a group and multi-send, through GroupListService and MultiSendService.</summary>
[Collection("server")]
public class GroupsTests
{
    /// <summary>
    /// Unlike ContactsTests, this provider also registers FriendListService and GroupListService as
    /// singletons.
    /// </summary>
    readonly IServiceProvider provider = new ServiceCollection().AddHttpClient("RetryClient").Services
        .AddSingleton<IFriendRepo, FriendRepo>().AddSingleton<FriendListService>().AddSingleton<GroupListService>().BuildServiceProvider();
    readonly GroupListService groups;
    readonly ServerFixture server;

    public GroupsTests(ServerFixture server)
    {
        this.server = server;
        groups = new GroupListService(provider);
        DataFolder = Directory.CreateTempSubdirectory().FullName;
    }

    /// <summary>A server path the client reaches through services that need WPF (ChatBoxService).</summary>
    static Task<string> Call(string path, string query) =>
        new HttpClient().GetStringAsync($"{Applicate.URLDATA.data.apiUrl}{path}?access_token={Applicate.Access_Token}&{query}");

    /// <summary>
    /// Each room gets a fresh jid from a Guid in N format (32 hex digits, no dashes); the result is
    /// the jid in the server's reply.
    /// </summary>
    async Task<string> Create(string name, params string[] members) =>
        (await groups.RequestCreateRoom(new RequestCreateRoomModel { jid = Guid.NewGuid().ToString("N"), name = name, desc = "d", text = string.Join(",", members) }))!.data.jid;

    [Fact]
    public async Task A_created_room_is_listed_for_its_members_and_kept_as_a_local_group()
    {
        var member = await server.NewUser();
        await server.NewUser();
        var jid = await Create("Team", member.userId);

        // SaveGroup stores the only listed room locally under its jid, readable through FriendRepo
        // with IsGroup 1.
        groups.SaveGroup((await groups.RequestRoomList(new ApiRequest()))!.data.Single());
        var group = new FriendRepo().GetByUserId(jid);
        Assert.Equal(("Team", 1), (group.NickName, group.IsGroup));

        As(member);
        Assert.Contains((await groups.RequestRoomList(new ApiRequest()))!.data, r => r.jid == jid);
    }

    [Fact]
    public async Task Only_a_public_room_is_found_by_name_and_joining_lists_it()
    {
        var other = await server.NewUser();
        var jid = await Create("Public" + other.userId);
        // A new room is not found by name. After room/update with isLook=0, a lower-case search
        // finds it, so matching is expected to ignore case.
        Assert.Empty((await groups.RequestSearchRoom(new RequestSearchRoomModel { name = "public" + other.userId }))!.data);
        await Call("room/update", $"roomId={jid}&isLook=0");

        await server.NewUser();
        var found = (await groups.RequestSearchRoom(new RequestSearchRoomModel { name = "public" + other.userId }))!.data.Single();
        // Joining by the found jid gives code 1 and puts the room in the joiner's list.
        Assert.Equal(1, (await groups.RequestJoinRoom(new RequestJoinRoomModel { roomId = found.jid }))!.resultCode);
        Assert.Contains((await groups.RequestRoomList(new ApiRequest()))!.data, r => r.jid == jid);
    }

    [Fact]
    public async Task Multi_send_loads_friends_and_groups_and_lists_a_send_with_its_receivers()
    {
        var friend = await server.NewUser();
        var me = await server.NewUser();
        // The two become friends by adding each other through direct calls; the room then has
        // friend as its member.
        await Call("friends/add", "toUserId=" + friend.userId);
        As(friend);
        await Call("friends/add", "toUserId=" + me.userId);
        As(me);
        var jid = await Create("Team", friend.userId);

        var service = new MultiSendService(provider);
        var (friends, rooms) = await service.LoadFriendsAndGroups();
        Assert.Equal(friend.userId, friends.Single().UserId);
        Assert.Equal(jid, rooms.Single().UserId);

        // Sends hi to friend directly. Records are split by isRoom, so only the isRoom 0 list
        // holds it, and its detail names the friend by nickname.
        await Call("friends/sendMsgs", $"toUserIds={friend.userId}&content=hi&type=1&taskDay=0");
        var record = (await service.RequestMultiSendRecords(new RequestMultiSendRecordsModel { isRoom = 0 }))!.data.Single();
        Assert.Equal("hi", record.content);
        Assert.Empty((await service.RequestMultiSendRecords(new RequestMultiSendRecordsModel { isRoom = 1 }))!.data);
        Assert.Equal(friend.nickname, (await service.RequestGetSendMsgRecord(new RequestGetSendMsgRecordModel { id = record.id }))!.data.names);
    }
}
