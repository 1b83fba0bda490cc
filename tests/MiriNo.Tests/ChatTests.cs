using System.Net.WebSockets;
using System.Text;
using MiriNo.Models;
using MiriNo.Models.Entities;
using MiriNo.Repositories;
using Newtonsoft.Json;
using Xunit;

namespace MiriNo.Tests;

/// <summary>
/// The chat's server side: IM relay between two signed-in users, and pin/mute kept on the server and locally.
/// ChatBoxService and ShiKuManager need WPF, so their calls are made here as they send them.
/// </summary>
[Collection("server")]
public class ChatTests
{
    readonly ServerFixture server;

    public ChatTests(ServerFixture server)
    {
        this.server = server;
        DataFolder = Directory.CreateTempSubdirectory().FullName;
    }

    static async Task<ClientWebSocket> Connect(DataOfUserDetial user)
    {
        var ws = new ClientWebSocket();
        await ws.ConnectAsync(new Uri(Applicate.URLDATA.data.imUrl + "?access_token=" + user.access_token), default);
        return ws;
    }

    [Fact]
    public async Task A_message_sent_by_one_user_reaches_the_other_as_from_its_sender()
    {
        var to = await server.NewUser();
        var from = await server.NewUser();
        using var toWs = await Connect(to);
        using var fromWs = await Connect(from);
        var msg = new MessageEntity { messageId = "m1", type = kWCMessageType.Text, content = "你好", toUserId = to.userId, fromUserId = "someone else" };
        await fromWs.SendAsync(Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(msg)), WebSocketMessageType.Text, true, default);

        var buffer = new byte[8192];
        var r = await toWs.ReceiveAsync(buffer, default).WaitAsync(TimeSpan.FromSeconds(5));
        var got = JsonConvert.DeserializeObject<MessageEntity>(Encoding.UTF8.GetString(buffer, 0, r.Count))!;
        Assert.Equal(("m1", "你好", from.userId), (got.messageId, got.content, got.fromUserId));
    }

    [Fact]
    public async Task Pin_and_mute_are_kept_per_chat_on_the_server_and_locally()
    {
        var friend = await server.NewUser();
        await server.NewUser();
        var settings = (string type, string on) => new HttpClient().GetStringAsync(
            $"{Applicate.URLDATA.data.apiUrl}friends/settings?access_token={Applicate.Access_Token}&toUserId={friend.userId}&type={type}&offlineNoPushMsg={on}");
        await settings("1", "1");
        Assert.Contains("\"data\":{\"1\":\"1\",\"2\":\"1\"}", await settings("2", "1"));
        Assert.Contains("\"data\":{\"1\":\"0\",\"2\":\"1\"}", await settings("1", "0"));

        var repo = new FriendRepo();
        repo.InsertOrUpdate(new FriendEntity { UserId = friend.userId, NickName = friend.nickname });
        repo.UpdateTopTime(friend.userId, 1700000000);
        repo.UpdateNodisturb(friend.userId, 1);
        var row = repo.GetByUserId(friend.userId);
        Assert.Equal((1700000000L, 1), (row.TopTime, row.Nodisturb));
    }
}
