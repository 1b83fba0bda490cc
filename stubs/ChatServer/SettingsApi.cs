// Stand-in for the chat server: the settings area (auto-reply values, login devices, password change).
// Plain in-memory answers; not a real chat server.
using static ChatServer.Store;

namespace ChatServer;

/// <summary>One auto-reply setting: its switch state and text.</summary>
public record AutoReply(int status, string message);

public static class SettingsApi
{
    /// <summary>Auto-reply settings by user and type; a type never set reads as status 0 with no text.</summary>
    public static readonly Dictionary<(string userId, string type), AutoReply> AutoReplies = [];

    public static void MapSettings(this WebApplication app)
    {
        app.MapGet("user/autoReply", (HttpRequest r) => r.Auth(u =>
            Ok(AutoReplies.GetValueOrDefault((u.userId, r.Q("type")), new AutoReply(0, "")))));

        // the caller's own session is not listed
        app.MapGet("user/devices", (HttpRequest r) => r.Auth(u =>
            Ok(new { deviceList = u.devices.Where(d => d.token != r.Q("access_token")) })));

        app.MapGet("user/devices/logoutOthers", (HttpRequest r) => r.Auth(u =>
        {
            foreach (var d in u.devices.Where(d => d.token != r.Q("access_token"))) { Tokens.Remove(d.token); ImHub.End(d.token); }
            u.devices.RemoveAll(d => d.token != r.Q("access_token"));
            return Ok();
        }));

        // passwords are MD5 hex, as at login
        app.MapGet("user/password/update", (HttpRequest r) => r.Auth(u =>
        {
            if (u.password != r.Q("oldPassword")) return Fail(1010101, "旧密码错误");
            u.password = r.Q("newPassword");
            return Ok();
        }));
    }
}
