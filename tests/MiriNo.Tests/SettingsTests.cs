/*
 * Tests the settings services end to end. The server-backed tests first call NewUser, which
 * registers a fresh phone and signs in by setting Applicate.MyAccount and Access_Token; the
 * services then read that shared state, and switching Access_Token switches the acting login.
 * GeneralSettingTests instead seeds a temporary SQLite folder with a friend row, a message table
 * and a download file, then clears them in turn.
 */
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.Entities;
using MiriNo.Repositories;
using MiriNo.Services;
using Xunit;

namespace MiriNo.Tests;

/// <summary>The settings services against the stand-in server: auto-reply, devices, password.</summary>
[Collection("server")]
public class SettingsTests(ServerFixture server)
{
    [Fact]
    public async Task Auto_reply_reads_what_the_server_keeps_for_that_type()
    {
        var me = await server.NewUser();
        // Writes straight into the server's store, keyed by (userId, type), so the service must
        // read back exactly this entry.
        ChatServer.SettingsApi.AutoReplies[(me.userId, "1")] = new(1, "你好");
        var service = new NotificationService(server.Provider);

        var added = (await service.RequestGetAutoReplyMessage(new() { type = "1" }))!.data;
        Assert.Equal((1, "你好"), (added.status, added.message));
        // No entry exists for type "2", so the server answers with status 0.
        Assert.Equal(0, (await service.RequestGetAutoReplyMessage(new() { type = "2" }))!.data.status);
    }

    [Fact]
    public async Task Devices_list_the_other_logins_and_logging_them_out_ends_their_tokens()
    {
        var first = await server.NewUser("pw");
        // Logging in again with the same phone and password yields a second token, making the
        // first login an "other device".
        var second = (await new LoginService(server.Provider).RequestLogin(new() { account = first.Telephone, areaCode = "86", password = "pw" }))!.data;
        Applicate.Access_Token = second.access_token;
        var service = new DeviceManagementService(server.Provider);
        // Seen from the second token, the only other device is the registration login.
        Assert.Single((await service.GetLoginDevices(new ApiRequest()))!.data.deviceList);

        Assert.Equal(1, (await service.LogoutAllOtherDevice(new ApiRequest()))!.resultCode);
        Assert.Empty((await service.GetLoginDevices(new ApiRequest()))!.data.deviceList);
        Applicate.Access_Token = first.access_token;
        // After the logout, the first token is refused, so resultCode is not 1.
        Assert.NotEqual(1, (await service.GetLoginDevices(new ApiRequest()))!.resultCode);
    }

    [Fact]
    public async Task A_changed_password_refuses_the_old_one_at_login()
    {
        var me = await server.NewUser("old");
        var service = new ChangePasswordService(server.Provider);
        // A wrong old password returns this message and leaves the password unchanged.
        Assert.Equal("旧密码错误", (await service.UpdatePasswordAsync(new() { oldPassword = "bad", newPassword = "new" }))!.resultMsg);
        Assert.Equal(1, (await service.UpdatePasswordAsync(new() { oldPassword = "old", newPassword = "new" }))!.resultCode);

        var login = new LoginService(server.Provider);
        Assert.Equal("密码错误", (await login.RequestLogin(new() { account = me.Telephone, areaCode = "86", password = "old" }))!.resultMsg);
        Assert.Equal(me.userId, (await login.RequestLogin(new() { account = me.Telephone, areaCode = "86", password = "new" }))!.data.userId);
    }
}

/// <summary>General settings on a temporary SQLite file.</summary>
[Collection("DB")]
public class GeneralSettingTests
{
    [Fact]
    public void Clears_remove_local_friends_chat_records_and_downloads()
    {
        // A fresh temp folder per run keeps rows from earlier runs out of the counts.
        DataFolder = Directory.CreateTempSubdirectory().FullName;
        Applicate.MyAccount = new DataOfUserDetail { userId = "me" };
        var friends = new FriendRepo();
        friends.InsertOrUpdate(new FriendEntity { UserId = "f", Content = "hi", MsgNum = 2 });
        using (var db = SQLiteDBContext)
        {
            db.MappingTables.Add("MessageEntity", "msg_f");
            db.CodeFirst.InitTables(typeof(MessageEntity));
            db.Insertable(new MessageEntity { messageId = "m" }).ExecuteCommand();
        }
        File.WriteAllText(Path.Combine(Directory.CreateDirectory(GeneralSettingService.DownloadFolder).FullName, "a.jpg"), "x");

        var service = new GeneralSettingService();
        service.ClearChatRecord();
        // ClearChatRecord keeps the friend row but blanks its Content and MsgNum; ClearFriend then
        // reports the one row it removed.
        Assert.Equal(("", 0), (friends.GetByUserId("f")!.Content, friends.GetByUserId("f")!.MsgNum));
        Assert.Equal(1, service.ClearFriend());
        service.ClearDownloadFile();

        Assert.Null(friends.GetByUserId("f"));
        using var check = SQLiteDBContext;
        Assert.Equal(0, check.Queryable<MessageEntity>().AS("msg_f").Count());
        Assert.False(Directory.Exists(GeneralSettingService.DownloadFolder));
    }
}
