// Stand-in for the chat server: my per-chat settings (pin, mute) for a friend or a room. Plain in-memory
// answers; not a real chat server.
using static ChatServer.Store;

namespace ChatServer;

public static class ChatApi
{
    /// <summary>(userId, toUserId, type) -> offlineNoPushMsg; type 1 pin, 2 mute.</summary>
    public static readonly Dictionary<(string, string, string), string> Settings = [];

    public static void MapChat(this WebApplication app)
    {
        // answers the settings I now hold for toUserId
        app.MapGet("friends/settings", (HttpRequest r) => r.Auth(u =>
        {
            var to = r.Q("toUserId");
            Settings[(u.userId, to, r.Q("type"))] = r.Q("offlineNoPushMsg");
            return Ok(Settings.Where(s => s.Key.Item1 == u.userId && s.Key.Item2 == to).ToDictionary(s => s.Key.Item3, s => s.Value));
        }));
    }
}
