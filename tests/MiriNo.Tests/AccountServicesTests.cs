/*
 * Calls the app's account services against the HTTP server from ServerFixture, with
 * server.Provider supplying their dependencies. A resultCode of 1 is the success these tests
 * expect, and any other value is a refusal. Results and the request token pass through statics
 * such as Applicate.URLDATA, Applicate.MyAccount and Applicate.Access_Token, so the order of calls
 * inside a test matters.
 */
using MiriNo.Services;
using Xunit;

namespace MiriNo.Tests;

/// <summary>Config, phone check, register, login, privacy settings, token refusal and red envelopes against the stand-in server.</summary>
[Collection("server")]
public class AccountServicesTests(ServerFixture server)
{
    [Fact]
    public async Task Config_loads_into_URLDATA_and_an_unreachable_server_is_reported()
    {
        var ok = await ConfigService.LoadAsync(server.Url);
        Assert.True(ok.IsSuccess);
        Assert.Equal(server.Url, Applicate.URLDATA.data.apiUrl);
        Assert.StartsWith("ws://", ok.Data!.imUrl);

        // Port 1 on the loopback address has no listener, so the load must fail and report a
        // message.
        var down = await ConfigService.LoadAsync("http://127.0.0.1:1/");
        Assert.False(down.IsSuccess);
        Assert.NotNull(down.ErrorMessage);
    }

    [Fact]
    public async Task Verify_phone_passes_a_new_phone_and_refuses_a_registered_one()
    {
        var service = new RegisterService(server.Provider);
        // The test expects a number from NextPhone to be unregistered, so the check gives code 1;
        // a registered phone gets another code and a message.
        Assert.Equal(1, (await service.RequestVerifyPhone(ServerFixture.NextPhone(), "", "86", "", ""))!.resultCode);

        var me = await server.NewUser();
        var taken = await service.RequestVerifyPhone(me.Telephone, "", "86", "", "");
        Assert.NotEqual(1, taken!.resultCode);
        Assert.NotEmpty(taken.resultMsg);
    }

    [Fact]
    public async Task Register_fills_my_account_uploads_the_avatar_and_refuses_the_same_phone_again()
    {
        var avatar = Path.GetTempFileName();
        await File.WriteAllBytesAsync(avatar, [1, 2, 3]);
        var me = await server.NewUser(avatarPath: avatar);
        Assert.NotEmpty(me.userId);
        Assert.NotEmpty(me.access_token);

        var again = await new RegisterInfoService(server.Provider).RequestHttpRegist("x", "1", "0", "1", "0", "0", null, me.Telephone, "pw", "86", null, null);
        Assert.NotEqual(1, again!.resultCode);
        Assert.Equal("该手机号已注册", again.resultMsg);

        // the avatar goes up after the register reply
        using var http = new HttpClient();
        HttpResponseMessage res;
        // Polls up to 50 times, 100 ms apart (about 5 s), until the avatar URL answers. If it
        // still fails, res keeps the failing response and the byte comparison fails.
        for (var i = 0; !(res = await http.GetAsync(server.Url + "avatar/" + me.userId)).IsSuccessStatusCode && i < 50; i++) await Task.Delay(100);
        Assert.Equal([1, 2, 3], await res.Content.ReadAsByteArrayAsync());
    }

    [Fact]
    public async Task Login_with_the_right_password_gives_a_new_token_and_a_wrong_one_is_refused()
    {
        var me = await server.NewUser("right");
        var service = new LoginService(server.Provider);

        var ok = await service.RequestLogin(new() { account = me.Telephone, areaCode = "86", password = "right" });
        Assert.Equal(me.userId, ok!.data.userId);
        // Login issues a token other than the one from registering, and the reply's data object
        // itself becomes Applicate.MyAccount.
        Assert.NotEqual(me.access_token, ok.data.access_token);
        Assert.Same(ok.data, Applicate.MyAccount);

        var bad = await service.RequestLogin(new() { account = me.Telephone, areaCode = "86", password = "wrong" });
        Assert.Equal("密码错误", bad!.resultMsg);
        Assert.Null(bad.data);
    }

    [Fact]
    public async Task Privacy_settings_updates_are_seen_by_the_next_read()
    {
        var me = await server.NewUser();
        var service = new PrivacySettingService(server.Provider);
        Assert.Equal(1, (await service.RequestUserSettings(new() { userId = me.userId }))!.data.friendsVerify);

        // friendsVerify is sent as false and chatSyncTimeLen as the text "7", but they read back
        // as 0 and 7.0. Customer support mode then shows as openService 1.
        Assert.Equal(1, (await service.UpdateUserSettings(new() { friendsVerify = false, chatSyncTimeLen = "7" }))!.resultCode);
        Assert.Equal(1, (await service.UpdateCustomerSupportMode(new() { IsCustomerSupportMode = true }))!.resultCode);

        var settings = (await service.RequestUserSettings(new() { userId = me.userId }))!.data;
        Assert.Equal((0, 7.0, 1), (settings.friendsVerify, settings.chatSyncTimeLen, settings.openService));
    }

    [Fact]
    public async Task An_unknown_token_is_refused_with_a_message()
    {
        // Replaces the shared token, so the next request carries one the server does not know.
        Applicate.Access_Token = "unknown";
        var result = await new PrivacySettingService(server.Provider).RequestUserSettings(new() { userId = "1" });
        Assert.NotEqual(1, result!.resultCode);
        Assert.NotEmpty(result.resultMsg);
        Assert.Null(result.data);
    }

    [Fact]
    public async Task A_red_envelope_shows_its_sender_and_opens_once()
    {
        var sender = await server.NewUser();
        var receiver = await server.NewUser();
        // SendRaw sends 5 from sender to receiver; the envelope's id comes from the data object of
        // the JSON reply.
        var id = (await WalletTests.SendRaw(server, sender, receiver.userId, "5"))["data"]!["id"]!.ToString();

        var service = new RedEnvelopeDetailService(server.Provider);
        var detail = await service.RequestRedEnvelopeDetail(new() { id = id });
        Assert.Equal((1, sender.nickname), (detail!.resultCode, detail.data.packet.userName));
        Assert.Equal(1, (await service.RequestOpenRedEnvelope(new() { id = id }))!.resultCode);
        // the money moves from the sender's balance to the receiver's
        var wallet = new MyWalletService(server.Provider);
        // The open and this read run as the receiver, as 105.00 shows. Both figures are one
        // starting balance of 100.00 plus and minus the 5.
        Assert.Equal("105.00", (await wallet.RequestWalletBalance(new()))!.data.balance);
        Applicate.Access_Token = sender.access_token;
        Assert.Equal("95.00", (await wallet.RequestWalletBalance(new()))!.data.balance);

        // Read now with the sender's token: an opened envelope gives a non-1 code yet still
        // carries its packet with one receipt, and a second open is refused.
        var after = await service.RequestRedEnvelopeDetail(new() { id = id });
        Assert.NotEqual(1, after!.resultCode);
        Assert.Equal(1, after.data.packet.receiveCount);
        Assert.NotEqual(1, (await service.RequestOpenRedEnvelope(new() { id = id }))!.resultCode);
    }
}
