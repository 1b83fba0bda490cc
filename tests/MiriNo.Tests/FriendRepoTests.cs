/*
 * Tests FriendRepo and RoomMemberRepo on a database under a new temp data folder per test. Each
 * test starts with the account set to "me" and one friend "f" named Ann saved. The tests cover
 * last-message updates, refreshing a friend, message tips, deletion, per-account lists and room
 * member rows.
 */
using MiriNo.Models;
using MiriNo.Models.Entities;
using MiriNo.Repositories;
using Xunit;

namespace MiriNo.Tests;

[Collection("DB")]
public class FriendRepoTests
{
    readonly FriendRepo friends = new();
    readonly RoomMemberRepo members = new();

    public FriendRepoTests()
    {
        DataFolder = Directory.CreateTempSubdirectory().FullName;
        Applicate.MyAccount = new DataOfUserDetail { userId = "me" };
        friends.InsertOrUpdate(new FriendEntity { UserId = "f", NickName = "Ann" });
    }

    [Fact]
    public void LastContentWithoutCountKeepsTheUnreadNumber()
    {
        // The overload with a count sets MsgNum to 3. The one without keeps it while replacing the
        // content, the prefix and the time (20).
        friends.UpdateLastContent("hi", "", 10, 3, "f");
        friends.UpdateLastContent("yo", "您", 20, "f");
        var f = friends.GetByUserId("f");
        Assert.Equal(("yo", "您", 20d, 3), (f.Content, f.lastContentPrefix, f.LastMsgTime, f.MsgNum));
    }

    [Fact]
    public void RefreshingAFriendKeepsItsLastMessageAndCount()
    {
        friends.UpdateLastContent("hi", "", 10, 2, "f");
        // Refreshing takes the new names but keeps the Content and MsgNum set by
        // UpdateLastContent.
        friends.InsertOrUpdate(new FriendEntity { UserId = "f", NickName = "Bob", RemarkName = "B" });
        var f = friends.GetByUserId("f");
        Assert.Equal(("Bob", "B", "hi", 2), (f.NickName, f.RemarkName, f.Content, f.MsgNum));
    }

    [Fact]
    public void MediaShowsAsATagAndTextAsItself()
    {
        // An image message shows a fixed tag instead of its file name, while text shows as itself.
        Assert.Equal("[图片]", friends.ToLastContentTip(kWCMessageType.Image, "a.png", "f", "Ann", "me"));
        Assert.Equal("hi", friends.ToLastContentTip(kWCMessageType.Text, "hi", "f", "Ann", "me"));
    }

    [Fact]
    public async Task DeleteByUserIdRemovesOnlyThatEntry()
    {
        friends.InsertOrUpdate(new FriendEntity { UserId = "g", IsGroup = 1 });
        // Only g has IsGroup 1. DeleteByUserId returns the one row it removed, leaving g as the
        // only entry.
        Assert.Equal(["g"], friends.GetFriendsByIsGroup(null, 1).Select(x => x.UserId));
        Assert.Equal(1, friends.DeleteByUserId(new FriendEntity { UserId = "f" }));
        Assert.Equal(["g"], (await friends.GetFriendAndGroupList()).Select(x => x.UserId));
    }

    [Fact]
    public void EachAccountHasItsOwnList()
    {
        Applicate.MyAccount = new DataOfUserDetail { userId = "other" };
        // Friend rows follow Applicate.MyAccount, so another account does not see f.
        Assert.Null(friends.GetByUserId("f"));
    }

    [Fact]
    public void RoleUpdateChangesOnlyThatMember()
    {
        members.InsertOrUpdate(new RoomMemberEntity { RoomId = "r", UserId = "a", Role = 3 });
        members.InsertOrUpdate(new RoomMemberEntity { RoomId = "r", UserId = "b", Role = 3 });
        // UpdateRole changes a's Role from 3 to 2 and leaves b at 3.
        members.UpdateRole(new RoomMemberEntity { RoomId = "r", UserId = "a", Role = 2 });
        Assert.Equal(2, members.GetRoomMember(new() { RoomId = "r", UserId = "a" }).Role);
        Assert.Equal(3, members.GetRoomMember(new() { RoomId = "r", UserId = "b" }).Role);
    }

    [Fact]
    public void SavingAMemberAgainReplacesItsRow()
    {
        members.InsertOrUpdate(new RoomMemberEntity { RoomId = "r", UserId = "a", NickName = "x" });
        members.InsertOrUpdate(new RoomMemberEntity { RoomId = "r", UserId = "a", NickName = "y" });
        Assert.Equal("y", members.GetRoomMember(new() { RoomId = "r", UserId = "a" }).NickName);
    }
}
