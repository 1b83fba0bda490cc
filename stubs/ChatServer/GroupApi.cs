// Stand-in for the chat server: the rooms I am in, searching and joining public rooms, and the records of my
// multi-sends. Plain in-memory answers; not a real chat server.
using static ChatServer.Store;

namespace ChatServer;

public static class GroupApi
{
    public static void MapGroups(this WebApplication app)
    {
        app.MapGet("room/list", (HttpRequest r) => r.Auth(u =>
            Ok(RoomApi.Rooms.Where(x => x.members.Any(m => m.userId == u.userId)).Select(x => RoomApi.View(x, u.userId)))));

        // only rooms that allow being searched (isLook 0)
        app.MapGet("room/search", (HttpRequest r) => r.Auth(u =>
            Ok(RoomApi.Rooms.Where(x => x.isLook == 0 && x.name.Contains(r.Q("name"), StringComparison.OrdinalIgnoreCase)).Select(x => RoomApi.View(x, u.userId)))));

        app.MapGet("room/join", (HttpRequest r) => r.Auth(u =>
        {
            if (RoomApi.Find(r.Q("roomId")) is not { } room) return Fail(1040101, "群组不存在");
            if (room.isLook != 0) return Fail(1040104, "该群组不允许加入");
            if (!room.members.Any(m => m.userId == u.userId)) room.members.Add(new Member { userId = u.userId, nickname = u.nickname });
            return Ok(RoomApi.View(room, u.userId));
        }));

        // startTime/endTime in unix seconds, empty = open; isRoom 0 friends, 1 rooms
        app.MapGet("user/multiSend/list", (HttpRequest r) => r.Auth(u =>
        {
            long.TryParse(r.Q("startTime"), out var from);
            var to = long.TryParse(r.Q("endTime"), out var t) ? t : long.MaxValue;
            return Ok(MessageApi.MultiSends.Where(s => s.userId == u.userId && s.isRoom.ToString() == r.Q("isRoom") && s.time >= from && s.time <= to)
                .OrderByDescending(s => s.time));
        }));

        // one record with the names of its receivers
        app.MapGet("user/multiSend/get", (HttpRequest r) => r.Auth(u =>
        {
            if (MessageApi.MultiSends.FirstOrDefault(s => s.id == r.Q("id") && s.userId == u.userId) is not { } s) return Fail(1050101, "记录不存在");
            var names = (s.isRoom == 1 ? s.jidArr : s.toUserIds).Split(',', StringSplitOptions.RemoveEmptyEntries)
                .Select(id => s.isRoom == 1 ? RoomApi.Find(id)?.name : Users.GetValueOrDefault(id)?.nickname);
            var n = Node(s)!;
            n["names"] = string.Join(",", names);
            return Ok(n);
        }));
    }
}
