// Stand-in for the chat server: rooms (groups), their members, notices and keyword robots. Plain in-memory
// answers; not a real chat server.
using static ChatServer.Store;

namespace ChatServer;

public class Room
{
    public string id { get; set; } = "";
    public string jid { get; set; } = "";
    public string name { get; set; } = "";
    public string desc { get; set; } = "";
    /// <summary>Owner.</summary>
    public string userId { get; set; } = "";
    public string nickname { get; set; } = "";
    public long createTime { get; set; }
    /// <summary>Everyone muted until this time (seconds).</summary>
    public long talkTime { get; set; }
    public int showRead { get; set; }
    public int isLook { get; set; } = 1;
    public int allowInviteFriend { get; set; } = 1;
    public int showMember { get; set; } = 1;
    public int isAttritionNotice { get; set; } = 1;
    public int allowConference { get; set; } = 1;
    public int allowSpeakCourse { get; set; } = 1;
    public int allowUploadFile { get; set; } = 1;
    public int allowSendCard { get; set; } = 1;
    public int isNeedVerify { get; set; }
    public int robotStatus { get; set; }
    public List<Member> members = [];
    public List<Notice> notices = [];
}

/// <summary>role: 1 owner, 2 admin, 3 member, 4 invisible.</summary>
public class Member
{
    public string userId { get; set; } = "";
    public string nickname { get; set; } = "";
    public int role { get; set; } = 3;
    public long talkTime { get; set; }
    public long createTime { get; set; } = Now();
}

public class Notice
{
    public string id { get; set; } = NewId();
    public string roomId { get; set; } = "";
    public string text { get; set; } = "";
    public string userId { get; set; } = "";
    public string nickname { get; set; } = "";
    public long time { get; set; } = Now();
}

public class Robot
{
    public string id { get; set; } = NewId();
    public string jid { get; set; } = "";
    public string key { get; set; } = "";
    public string value { get; set; } = "";
    public string type { get; set; } = "";
    public string status { get; set; } = "";
    public string remark { get; set; } = "";
    public string cronOnly { get; set; } = "";
}

public static class RoomApi
{
    public static readonly List<Room> Rooms = [];
    public static readonly List<Robot> Robots = [];

    /// <summary>A room by id or jid.</summary>
    public static Room? Find(string id) => Rooms.FirstOrDefault(x => x.id == id || x.jid == id);

    /// <summary>The room as JSON with its first pageSize members, member count, notices, last notice and my membership.</summary>
    public static object View(Room room, string me, int pageSize = 15)
    {
        var n = Node(room)!;
        n["members"] = Node(room.members.Take(pageSize));
        n["userSize"] = room.members.Count;
        n["notices"] = Node(room.notices);
        n["notice"] = Node(room.notices.LastOrDefault());
        n["member"] = Node(room.members.FirstOrDefault(m => m.userId == me));
        return n;
    }

    /// <summary>Runs f on the room of the roomId parameter for a signed-in user.</summary>
    static object InRoom(HttpRequest r, Func<User, Room, object> f) => r.Auth(u =>
        Find(r.Q("roomId")) is { } room ? f(u, room) : Fail(1040101, "群组不存在"));

    public static void MapRoom(this WebApplication app)
    {
        // text = comma list of the other members' user ids
        app.MapGet("room/add", (HttpRequest r) => r.Auth(u =>
        {
            var room = new Room { id = NewId(), jid = r.Q("jid") is { Length: > 0 } j ? j : NewId(), userId = u.userId, nickname = u.nickname, createTime = Now() };
            Set(room, r, "id", "jid", "userId", "nickname", "createTime", "text", "talkTime");
            room.members.Add(new Member { userId = u.userId, nickname = u.nickname, role = 1 });
            foreach (var id in r.Q("text").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct())
                if (id != u.userId && Users.TryGetValue(id, out var m)) room.members.Add(new Member { userId = id, nickname = m.nickname });
            Rooms.Add(room);
            return Ok(View(room, u.userId));
        }));

        app.MapGet("room/get", (HttpRequest r) => InRoom(r, (u, room) =>
            Ok(View(room, u.userId, int.TryParse(r.Q("pageSize"), out var n) ? n : 15))));

        app.MapGet("room/getRoom", (HttpRequest r) => InRoom(r, (u, room) => Ok(View(room, u.userId, room.members.Count))));

        app.MapGet("room/delete", (HttpRequest r) => InRoom(r, (u, room) =>
        {
            if (room.userId != u.userId) return Fail(1040102, "只有群主可以解散群组");
            Rooms.Remove(room);
            return Ok();
        }));

        app.MapGet("room/member/list", (HttpRequest r) => InRoom(r, (u, room) => Ok(room.members)));

        app.MapGet("room/member/delete", (HttpRequest r) => InRoom(r, (u, room) =>
        {
            room.members.RemoveAll(m => m.userId == r.Q("userId"));
            return Ok();
        }));

        // with userId: that member's talkTime or nickname; without: text = comma list of user ids to add (invite)
        app.MapGet("room/member/update", (HttpRequest r) => InRoom(r, (u, room) =>
        {
            if (r.Q("userId") is not { Length: > 0 } id)
            {
                foreach (var add in r.Q("text").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).Distinct())
                    if (!room.members.Any(m => m.userId == add) && Users.TryGetValue(add, out var user)) room.members.Add(new Member { userId = add, nickname = user.nickname });
            }
            else if (room.members.FirstOrDefault(m => m.userId == id) is { } m) Set(m, r, "userId", "role", "createTime");
            else return Fail(1040103, "该用户不在群组中");
            return Ok();
        }));

        // one key per call; notice adds a notice and answers it, roomName renames
        app.MapGet("room/update", (HttpRequest r) => InRoom(r, (u, room) =>
        {
            if (r.Query.ContainsKey("notice"))
            {
                var notice = new Notice { roomId = room.id, text = r.Q("notice"), userId = u.userId, nickname = u.nickname };
                room.notices.Add(notice);
                return Ok(notice);
            }
            if (r.Query.ContainsKey("roomName")) room.name = r.Q("roomName");
            Set(room, r, "id", "jid", "userId", "nickname", "createTime", "text", "name");
            return Ok();
        }));

        app.MapGet("room/transfer", (HttpRequest r) => InRoom(r, (u, room) =>
        {
            if (room.userId != u.userId) return Fail(1040102, "只有群主可以转让群组");
            if (room.members.FirstOrDefault(m => m.userId == r.Q("toUserId")) is not { } to) return Fail(1040103, "该用户不在群组中");
            room.members.First(m => m.userId == u.userId).role = 3;
            to.role = 1;
            room.userId = to.userId;
            room.nickname = to.nickname;
            return Ok();
        }));

        // type is the member's new role: set/admin 2 (admin) or 3 (back to member), setInvisibleGuardian 4 or 3
        foreach (var path in new[] { "room/set/admin", "room/setInvisibleGuardian" })
            app.MapGet(path, (HttpRequest r) => InRoom(r, (u, room) =>
            {
                if (room.members.FirstOrDefault(m => m.userId == r.Q("touserId")) is not { } m) return Fail(1040103, "该用户不在群组中");
                m.role = int.Parse(r.Q("type"));
                return Ok();
            }));

        app.MapGet("room/notice/delete", (HttpRequest r) => InRoom(r, (u, room) =>
        {
            room.notices.RemoveAll(x => x.id == r.Q("noticeId"));
            return Ok();
        }));

        // robots: these calls carry no access_token
        app.MapGet("room/getRoomRobotKeyMapList", (HttpRequest r) => Ok(Robots.Where(x => x.jid == r.Q("jid")
            && (r.Q("type") == "" || x.type == r.Q("type")) && (r.Q("status") == "" || x.status == r.Q("status")))));

        app.MapGet("room/setRoomRobotSwitch", (HttpRequest r) =>
        {
            if (Find(r.Q("roomId")) is not { } room) return Fail(1040101, "群组不存在");
            room.robotStatus = int.Parse(r.Q("status"));
            return Ok();
        });

        // status -1 deletes the key id; a known id is updated; otherwise a key is added. Answers the key's id.
        app.MapGet("room/setRoomRobotKeyMap", (HttpRequest r) =>
        {
            var robot = Robots.FirstOrDefault(x => x.id == r.Q("id"));
            if (r.Q("status") == "-1") Robots.RemoveAll(x => x.id == r.Q("id"));
            else if (robot != null) Set(robot, r, "id");
            else
            {
                Robots.Add(robot = new Robot());
                Set(robot, r, "id");
            }
            return Ok(robot?.id ?? r.Q("id"));
        });
    }
}
