// Stand-in for the chat server: deleting/recalling and clearing messages still held for delivery, and
// multi-send (one IM message per friend or room). Plain in-memory answers; not a real chat server.
using System.Text.Json.Nodes;
using static ChatServer.Store;

namespace ChatServer;

public class MultiSend
{
    public string id { get; set; } = NewId();
    public string userId { get; set; } = "";
    public string toUserIds { get; set; } = "";
    public string jidArr { get; set; } = "";
    public string content { get; set; } = "";
    public string type { get; set; } = "";
    public string taskDay { get; set; } = "";
    public int isRoom { get; set; }
    public long time { get; set; } = Now();
}

public static class MessageApi
{
    public static readonly List<MultiSend> MultiSends = [];

    /// <summary>An IM message in the client's MessageEntity shape, from u.</summary>
    public static JsonObject Msg(User u, string to, string toName, string content, int type, int isGroup) => new()
    {
        ["messageId"] = Guid.NewGuid().ToString("N"), ["fromUserId"] = u.userId, ["fromUserName"] = u.nickname,
        ["toUserId"] = to, ["toUserName"] = toName, ["content"] = content, ["type"] = type,
        ["timeSend"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() / 1000.0, ["isGroup"] = isGroup,
    };

    public static void MapMessage(this WebApplication app)
    {
        // type 1 recalls my message(s) for everyone, 2 deletes them for me only; messageId may be a comma list
        app.MapGet("tigase/deleteMsg", (HttpRequest r) => r.Auth(u =>
        {
            var ids = r.Q("messageId").Split(',');
            var recall = r.Q("type") == "1";
            ImHub.Forget((to, m) => ids.Contains(m.Str("messageId")) && (recall ? m.Str("fromUserId") == u.userId : to == u.userId));
            return Ok();
        }));

        // type 0 all of mine, 1 those of room toUesrId, 2 those from user toUesrId
        app.MapGet("tigase/emptyMyMsg", (HttpRequest r) => r.Auth(u =>
        {
            var (type, other) = (r.Q("type"), r.Q("toUesrId"));
            ImHub.Forget((to, m) => to == u.userId && (type == "0"
                || type == "1" && m.Str("isGroup") == "1" && m.Str("toUserId") == other
                || type == "2" && m.Str("isGroup") != "1" && m.Str("fromUserId") == other));
            return Ok();
        }));

        app.MapGet("friends/sendMsgs", (HttpRequest r) => r.Auth(u =>
        {
            var s = Record(u, r, 0);
            foreach (var id in s.toUserIds.Split(',', StringSplitOptions.RemoveEmptyEntries))
                ImHub.Send(Msg(u, id, Users.GetValueOrDefault(id)?.nickname ?? "", s.content, int.Parse(s.type), 0));
            return Ok(s);
        }));

        app.MapGet("room/sendMsg/v1", (HttpRequest r) => r.Auth(u =>
        {
            var s = Record(u, r, 1);
            foreach (var jid in s.jidArr.Split(',', StringSplitOptions.RemoveEmptyEntries))
                if (RoomApi.Find(jid) is { } room) ImHub.Send(Msg(u, room.jid, room.name, s.content, int.Parse(s.type), 1));
            return Ok(s);
        }));
    }

    static MultiSend Record(User u, HttpRequest r, int isRoom)
    {
        var s = new MultiSend { userId = u.userId, isRoom = isRoom };
        Set(s, r, "id", "userId", "isRoom", "time");
        MultiSends.Add(s);
        return s;
    }
}
