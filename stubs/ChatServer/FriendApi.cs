// Stand-in for the chat server: friend relations (remarks). Plain in-memory answers; not a real chat server.
using static ChatServer.Store;

namespace ChatServer;

public static class FriendApi
{
    public static void MapFriend(this WebApplication app)
    {
        // a key that is not sent leaves that value as it was
        app.MapGet("friends/remark", (HttpRequest r) => r.Auth(u =>
        {
            Set(Rel(u.userId, r.Q("toUserId")), r, "userId", "toUserId", "remark");
            return Ok();
        }));
    }
}
