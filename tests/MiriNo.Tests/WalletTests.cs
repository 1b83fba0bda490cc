using System.Text;
using MiriNo.Helpers;
using MiriNo.Helpers.secure;
using MiriNo.Models;
using MiriNo.Services;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MiriNo.Tests;

/// <summary>My wallet against the stand-in server: balance and pay PIN.</summary>
[Collection("server")]
public class WalletTests(ServerFixture server)
{
    static readonly string Opening = ChatServer.Store.OpeningBalance.ToString("0.00");

    /// <summary>
    /// Sends a red envelope as ChatBoxVM does (pay PIN "123456" set first; the code's mac is keyed by the PIN's MD5),
    /// through the server's paths, since ChatBoxService needs the WPF app. Answers the last reply.
    /// </summary>
    internal static async Task<JObject> SendRaw(ServerFixture server, DataOfUserDetail sender, string toUserId, string money)
    {
        using var http = new HttpClient();
        async Task<JObject> Get(string path, Dictionary<string, string> query)
        {
            query["access_token"] = sender.access_token;
            return JObject.Parse(await http.GetStringAsync(HttpHelper.AppendParams(server.Url + path, query)));
        }
        await Get("user/update/payPassword", new() { ["payPassword"] = SkSSLUtils.CiphertextPayPwd("123456") });
        var code = await Get("transaction/getCode", new() { ["salt"] = "1", ["mac"] = MAC.EncodeBase64(sender.userId + "1", Encoding.UTF8.GetBytes(SkSSLUtils.CiphertextPayPwd("123456"))) });
        var data = JsonConvert.SerializeObject(new { type = "1", moneyStr = money, count = "1", greetings = "hi", toUserId });
        return await Get("redPacket/sendRedPacket/v3", new() { ["codeId"] = code["data"]!["codeId"]!.ToString(), ["data"] = data });
    }

    [Fact]
    public async Task My_wallet_shows_the_balance_and_changes_the_pay_PIN_only_with_the_old_one()
    {
        await server.NewUser();
        var wallet = new MyWalletService(server.Provider);
        Assert.Equal(Opening, (await wallet.RequestWalletBalance(new()))!.data.balance);

        static string Pin(string pin) => SkSSLUtils.CiphertextPayPwd(pin);
        Assert.Equal(1, (await wallet.RequestUpdatePayPwd(new() { oldPayPassword = Pin(""), payPassword = Pin("111111") }))!.resultCode);
        var wrong = await wallet.RequestUpdatePayPwd(new() { oldPayPassword = Pin("000000"), payPassword = Pin("222222") });
        Assert.Equal("原支付密码错误", wrong!.resultMsg);
        Assert.Equal(1, (await wallet.RequestUpdatePayPwd(new() { oldPayPassword = Pin("111111"), payPassword = Pin("222222") }))!.resultCode);
    }
}
