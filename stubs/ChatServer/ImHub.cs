// Stand-in for the chat server: the IM WebSocket (/im?access_token=..). It relays each JSON message (the
// client's MessageEntity) to toUserId, or to every member of the room toUserId names when isGroup is 1, never
// back to the sender; a user with no open socket gets them on connecting. Not a real chat server.
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;

namespace ChatServer;

public static class ImHub
{
    sealed class Conn(string userId, string token, WebSocket ws)
    {
        public readonly string UserId = userId, Token = token;
        public readonly WebSocket Ws = ws;
        public readonly SemaphoreSlim Gate = new(1);
    }

    static readonly List<Conn> Conns = [];
    /// <summary>Messages waiting for users with no open socket (guarded by Conns).</summary>
    static readonly Dictionary<string, List<JsonObject>> Offline = [];

    public static bool IsOnline(string userId) { lock (Conns) return Conns.Any(c => c.UserId == userId); }

    /// <summary>Drops the sockets opened with a token the server has ended.</summary>
    public static void End(string token) { lock (Conns) foreach (var c in Conns.Where(c => c.Token == token)) c.Ws.Abort(); }

    public static string Str(this JsonObject m, string key) => m[key]?.ToString() ?? "";

    /// <summary>Drops waiting messages for which f(recipient, message) holds.</summary>
    public static void Forget(Func<string, JsonObject, bool> f) { lock (Conns) foreach (var (to, q) in Offline) q.RemoveAll(m => f(to, m)); }

    /// <summary>Recipients of m; the caller holds Store.Gate.</summary>
    static List<string> To(JsonObject m)
    {
        var to = m.Str("toUserId");
        var ids = m.Str("isGroup") == "1" ? RoomApi.Find(to)?.members.Select(x => x.userId) ?? [] : [to];
        return ids.Where(id => id != m.Str("fromUserId")).ToList();
    }

    /// <summary>Sends a message the server makes; the caller holds Store.Gate.</summary>
    public static void Send(JsonObject m) { foreach (var to in To(m)) _ = Deliver(to, m); }

    static async Task Deliver(string to, JsonObject m)
    {
        Conn[] cs;
        lock (Conns)
        {
            cs = Conns.Where(c => c.UserId == to).ToArray();
            if (cs.Length == 0) (Offline.TryGetValue(to, out var q) ? q : Offline[to] = []).Add(m);
        }
        foreach (var c in cs) await Push(c, m);
    }

    static async Task Push(Conn c, JsonObject m)
    {
        await c.Gate.WaitAsync();
        try { await c.Ws.SendAsync(Encoding.UTF8.GetBytes(m.ToJsonString()), WebSocketMessageType.Text, true, default); }
        catch (WebSocketException) { }
        finally { c.Gate.Release(); }
    }

    public static void MapIm(this WebApplication app) => app.Map("/im", async (HttpContext ctx) =>
    {
        string? me;
        var token = ctx.Request.Query["access_token"].ToString();
        await Store.Gate.WaitAsync();
        try { me = Store.Tokens.GetValueOrDefault(token); }
        finally { Store.Gate.Release(); }
        if (me == null || !ctx.WebSockets.IsWebSocketRequest) { ctx.Response.StatusCode = 401; return; }

        using var ws = await ctx.WebSockets.AcceptWebSocketAsync();
        var c = new Conn(me, token, ws);
        List<JsonObject>? waiting;
        lock (Conns) { Conns.Add(c); Offline.Remove(me, out waiting); }
        foreach (var m in waiting ?? []) await Push(c, m);

        var buf = new byte[16 * 1024];
        var text = new MemoryStream();
        try
        {
            while (true)
            {
                var res = await ws.ReceiveAsync(buf, ctx.RequestAborted);
                if (res.MessageType == WebSocketMessageType.Close) break;
                text.Write(buf, 0, res.Count);
                if (!res.EndOfMessage) continue;
                var m = JsonNode.Parse(text.ToArray())!.AsObject();
                text.SetLength(0);
                m["fromUserId"] = me;
                List<string> to;
                await Store.Gate.WaitAsync();
                try { to = To(m); } finally { Store.Gate.Release(); }
                foreach (var id in to) await Deliver(id, m);
            }
            await ws.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, null, default);
        }
        catch (Exception e) when (e is WebSocketException or OperationCanceledException) { }
        finally { lock (Conns) Conns.Remove(c); }
    });
}
