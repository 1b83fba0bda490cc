/*
 * Drives friend requests, acceptance, blocking, deletion, friend groups and user detail through
 * FriendListService, BlackListService and UserInfoDetailService against the ServerFixture server.
 * Each test gets a new temp data folder, so locally saved friend rows start empty. The helpers
 * cover three shared steps: one user asking another, reading the current friend ids, and making
 * two new users friends.
 */
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Repositories;
using MiriNo.Services;
using Xunit;
using static MiriNo.Tests.ServerFixture;

namespace MiriNo.Tests;

/// <summary>Friends, requests, blacklist and friend groups through FriendListService, BlackListService and UserInfoDetailService.</summary>
[Collection("server")]
public class ContactsTests
{
    /// <summary>
    /// Supplies a named RetryClient HttpClient and FriendRepo as IFriendRepo to the services built
    /// from it.
    /// </summary>
    readonly IServiceProvider provider = new ServiceCollection().AddHttpClient("RetryClient").Services
        .AddSingleton<IFriendRepo, FriendRepo>().BuildServiceProvider();
    readonly FriendListService friends;
    readonly ServerFixture server;

    public ContactsTests(ServerFixture server)
    {
        this.server = server;
        friends = new FriendListService(provider);
        DataFolder = Directory.CreateTempSubdirectory().FullName;
    }

    /// <summary>
    /// Returns the server's code for the add. The tests expect 2 for a request left waiting, 3 when
    /// the two are already friends, and 1100802 when the target has blocked the sender.
    /// </summary>
    async Task<int> Add(DataOfUserDetail from, DataOfUserDetail to)
    {
        As(from);
        return (await friends.RequestAddFriend(new RequestAddFriendModel { toUserId = to.userId }))!.resultCode;
    }

    async Task<List<string>> FriendIds() => (await friends.RequestFriendList(new RequestFriendListModel()))!.data.Select(f => f.UserId).ToList();

    /// <summary>
    /// The second add answers the first request, which these tests treat as acceptance.
    /// </summary>
    async Task<(DataOfUserDetail, DataOfUserDetail)> Friends()
    {
        var a = await server.NewUser();
        var b = await server.NewUser();
        await Add(a, b);
        await Add(b, a);
        As(a);
        return (a, b);
    }

    [Fact]
    public async Task A_search_by_account_finds_the_user_and_the_request_waits_in_their_new_friends()
    {
        var b = await server.NewUser();
        var a = await server.NewUser();
        // The account search takes the phone number in its nickname field.
        var found = (await friends.RequestFriendsByAccount(new RequestFriendsByAccountModel { nickname = b.Telephone }))!.data.Single();
        Assert.Equal(b.userId, found.UserId.ToString());

        // A first request gives code 2 and leaves one FriendRequest note in b's new friends list.
        Assert.Equal(2, await Add(a, b));
        As(b);
        var note = (await friends.RequestNewFriendList(new RequestNewFriendListModel { pageIndex = "0", pageSize = "100" }))!.data.Single();
        Assert.Equal((a.userId, (int)kWCMessageType.FriendRequest), (note.UserId, note.Type));
    }

    [Fact]
    public async Task Accepting_makes_both_friends_kept_locally_and_a_second_add_is_refused()
    {
        var (a, b) = await Friends();
        Assert.Equal([b.userId], await FriendIds());
        // After the list request, the local FriendRepo holds b's nickname.
        Assert.Equal(b.nickname, new FriendRepo().GetByUserId(b.userId).NickName);
        var note = (await friends.RequestNewFriendList(new RequestNewFriendListModel { pageIndex = "0", pageSize = "100" }))!.data.Single();
        Assert.Equal((b.userId, (int)kWCMessageType.RequestAgree), (note.UserId, note.Type));

        // b adding a again gets code 3, and b's own list holds only a.
        Assert.Equal(3, await Add(b, a));
        Assert.Equal([a.userId], await FriendIds());
    }

    [Fact]
    public async Task A_blocked_friend_leaves_the_list_cannot_add_back_and_returns_when_unblocked()
    {
        var (a, b) = await Friends();
        var black = new BlackListService(provider);
        Assert.Equal(1, (await friends.RequestBanFriend(new RequestBanFriendModel { toUserId = b.userId }))!.resultCode);
        Assert.Empty(await FriendIds());
        Assert.Equal(b.userId, (await black.RequestDownloadBlackList(new RequestDownloadBlackListModel()))!.data.Single().UserId);
        Assert.Equal(1100802, await Add(b, a));

        As(a);
        Assert.Equal(1, (await black.RequestUnBanFriend(new RequestUnBanFriendModel { toUserId = b.userId }))!.resultCode);
        Assert.Empty((await black.RequestDownloadBlackList(new RequestDownloadBlackListModel()))!.data);
        Assert.Equal([b.userId], await FriendIds());
        // Unblocking someone no longer blocked is refused.
        Assert.NotEqual(1, (await black.RequestUnBanFriend(new RequestUnBanFriendModel { toUserId = b.userId }))!.resultCode);
    }

    [Fact]
    public async Task Deleting_a_friend_ends_it_for_both_and_shows_in_their_new_friends()
    {
        var (a, b) = await Friends();
        Assert.Equal(1, (await friends.RequestDeleteFriend(new RequestDeleteFriendModel { toUserId = b.userId }))!.resultCode);
        Assert.Empty(await FriendIds());
        As(b);
        Assert.Empty(await FriendIds());
        // b's list also holds notes from the earlier adds, so the delete note is expected first
        // rather than alone.
        var note = (await friends.RequestNewFriendList(new RequestNewFriendListModel { pageIndex = "0", pageSize = "100" }))!.data.First();
        Assert.Equal((a.userId, (int)kWCMessageType.DeleteFriend), (note.UserId, note.Type));
    }

    [Fact]
    public async Task Friend_groups_are_created_renamed_filled_reordered_and_deleted()
    {
        var (_, b) = await Friends();
        async Task<List<(string groupId, string groupName, string users)>> Groups() =>
            (await friends.RequestFriendGroupList(new ApiRequest()))!.data.Select(g => (g.groupId, g.groupName, string.Join(",", g.userIdList))).ToList();
        await friends.RequestSaveOrUpdateFriendGroup(new RequestSaveOrUpdateFriendGroupModel { groupName = "Work" });
        await friends.RequestSaveOrUpdateFriendGroup(new RequestSaveOrUpdateFriendGroupModel { groupName = "Home" });
        // The test expects creation order, so index 0 is Work and 1 is Home; each index reads the
        // list anew.
        var (work, home) = ((await Groups())[0].groupId, (await Groups())[1].groupId);

        // Saving with an existing groupId renames that group instead of creating one.
        Assert.Equal(1, (await friends.RequestSaveOrUpdateFriendGroup(new RequestSaveOrUpdateFriendGroupModel { groupName = "Job", groupId = work }))!.resultCode);
        Assert.Equal(1, (await friends.RequestMoveToFriendGroup(new RequestMoveToFriendGroupModel { toUserId = b.userId, groupId = work }))!.resultCode);
        // The order is group ids joined by a comma, Home before Work. The check then expects an
        // empty Home, followed by the renamed Job holding b.
        Assert.Equal(1, (await friends.RequestChangeFriendGroupOrder(new RequestChangeFriendGroupOrderModel { groupIds = home + "," + work }))!.resultCode);
        Assert.Equal([(home, "Home", ""), (work, "Job", b.userId)], await Groups());

        Assert.Equal(1, (await friends.RequestDeleteFriendGroup(new RequestDeleteFriendGroupModel { groupId = work }))!.resultCode);
        Assert.Equal([home], (await Groups()).Select(g => g.groupId));
        // Moving a friend into the deleted group is refused.
        Assert.NotEqual(1, (await friends.RequestMoveToFriendGroup(new RequestMoveToFriendGroupModel { toUserId = b.userId, groupId = work }))!.resultCode);
    }

    [Fact]
    public async Task User_detail_shows_the_user_and_its_linked_products()
    {
        var (_, b) = await Friends();
        await new HttpClient().GetStringAsync($"{Applicate.URLDATA.data.apiUrl}user/setUserProductAccount?access_token={Applicate.Access_Token}&toUserId={b.userId}&productName=at&account=x1");
        var user = (await new UserInfoDetailService(provider).RequestUser(new RequestUserModel { userId = b.userId }))!.data;
        Assert.Equal((b.userId, b.nickname), (user.userId.ToString(), user.nickname));
        // The detail carries the linked x1 account in at with level 0, and e68, never linked, is
        // null.
        Assert.Equal(("x1", 0, null), (user.at.account, user.at.level, user.e68));
    }
}
