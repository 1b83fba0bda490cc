using MiriNo.Models;
using MiriNo.Models.APIs.ResponseModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

namespace MiriNo.Tests;

/// <summary>Group management and room robots: the server paths ChatBoxService calls (it needs WPF), read back as the client reads them.</summary>
[Collection("server")]
public class GroupManageTests(ServerFixture server)
{
    static async Task<string> Call(string path, string query) =>
        await new HttpClient().GetStringAsync($"{Applicate.URLDATA.data.apiUrl}{path}?access_token={Applicate.Access_Token}&{query}");

    static async Task<RequestGetRoomResult> Room(string jid) =>
        JsonConvert.DeserializeObject<ApiResponse<RequestGetRoomResult>>(await Call("room/get", "roomId=" + jid))!.data;

    static async Task<List<RoomMember>> Members(string jid) =>
        JsonConvert.DeserializeObject<ApiMultiResponse<RoomMember>>(await Call("room/member/list", "roomId=" + jid))!.data;

    async Task<string> NewRoom()
    {
        await server.NewUser();
        var jid = Guid.NewGuid().ToString("N");
        await Call("room/add", $"jid={jid}&name=Team");
        return jid;
    }

    [Fact]
    public async Task Invited_friends_join_and_roles_and_settings_are_kept()
    {
        var a = await server.NewUser();
        var b = await server.NewUser();
        var jid = await NewRoom();
        await Call("room/member/update", $"roomId={jid}&text={a.userId},{b.userId}");
        await Call("room/set/admin", $"roomId={jid}&touserId={a.userId}&type=2");
        await Call("room/update", $"roomId={jid}&showRead=1");

        var roles = (await Members(jid)).ToDictionary(m => m.UserId, m => m.Role);
        Assert.Equal((2, 3), (roles[a.userId], roles[b.userId]));
        Assert.Equal(1, (await Room(jid)).showRead);

        await Call("room/transfer", $"roomId={jid}&toUserId={b.userId}");
        roles = (await Members(jid)).ToDictionary(m => m.UserId, m => m.Role);
        Assert.Equal((1, 3), (roles[b.userId], roles[Applicate.MyAccount.userId]));
    }

    [Fact]
    public async Task A_notice_is_added_shown_as_the_latest_and_deleted()
    {
        var jid = await NewRoom();
        var added = JsonConvert.DeserializeObject<ApiResponse<RequestAddGroupNoticeResult>>(await Call("room/update", $"roomId={jid}&notice=hello"))!.data;
        Assert.Equal("hello", (await Room(jid)).notice.text);

        await Call("room/notice/delete", $"roomId={jid}&noticeId={added.id}");
        Assert.Empty((await Room(jid)).notices);
    }

    [Fact]
    public async Task A_robot_key_is_added_listed_updated_and_deleted()
    {
        var jid = await NewRoom();
        var id = JObject.Parse(await Call("room/setRoomRobotKeyMap", $"jid={jid}&key=hi&value=hello&type=1&status=1&cronOnly=0&id="))["data"]!.ToString();
        await Call("room/setRoomRobotKeyMap", $"jid={jid}&key=hi&value=welcome&type=1&status=1&cronOnly=0&id={id}");
        var list = JsonConvert.DeserializeObject<ApiMultiResponse<RoomRobot>>(await Call("room/getRoomRobotKeyMapList", $"jid={jid}&type=&status="))!.data;
        Assert.Equal(("hi", "welcome"), (list.Single().key, list.Single().value));

        await Call("room/setRoomRobotKeyMap", $"jid={jid}&id={id}&status=-1&type=1");
        Assert.Empty(JsonConvert.DeserializeObject<ApiMultiResponse<RoomRobot>>(await Call("room/getRoomRobotKeyMapList", $"jid={jid}&type=&status="))!.data);
    }
}
