// Stand-in for the chat server: friendships, friend requests, blacklist, friend groups, the new-friend
// records, user lookup and search. Plain in-memory answers; not a real chat server.
using static ChatServer.Store;

namespace ChatServer;

public class FriendGroup
{
    public string groupId { get; set; } = NewId();
    public string groupName { get; set; } = "";
    public List<string> userIdList { get; set; } = [];
    public string userId = "";
}

/// <summary>What toUserId sees in its new-friend list: the last thing userId did to it (type 500-509).</summary>
public class NewFriendNote
{
    public string userId { get; set; } = "";
    public string nickName { get; set; } = "";
    public int type { get; set; }
    public string content { get; set; } = "";
    public long lastMsgTime { get; set; } = Now();
    public string toUserId = "";
}

public static class ContactsApi
{
    /// <summary>(me, friend), kept both ways.</summary>
    public static readonly HashSet<(string, string)> Friendships = [];
    /// <summary>(me, blocked); a blocked friend stays a friend but leaves the friend list.</summary>
    public static readonly HashSet<(string, string)> Blocked = [];
    /// <summary>(from, to) requests waiting for to.</summary>
    static readonly HashSet<(string, string)> Asked = [];
    public static readonly List<FriendGroup> Groups = [];
    public static readonly List<NewFriendNote> Notes = [];

    static void Note(string to, User from, int type, string content = "")
    {
        Notes.RemoveAll(n => n.toUserId == to && n.userId == from.userId);
        Notes.Add(new NewFriendNote { toUserId = to, userId = from.userId, nickName = from.nickname, type = type, content = content });
    }

    /// <summary>One friend as the client's FriendEntity.</summary>
    static object Row(string me, string id, int status) =>
        new { userId = id, nickName = Users[id].nickname, Rel(me, id).remarkName, status };

    static object Page<T>(HttpRequest r, IEnumerable<T> all) =>
        Ok(all.Skip(int.Parse(r.Q("pageIndex")) * int.Parse(r.Q("pageSize"))).Take(int.Parse(r.Q("pageSize"))));

    static object Group(HttpRequest r, Func<User, FriendGroup, object> f) => r.Auth(u =>
        Groups.FirstOrDefault(g => g.userId == u.userId && g.groupId == r.Q("groupId")) is { } g ? f(u, g) : Fail(1050101, "分组不存在"));

    public static void MapContacts(this WebApplication app)
    {
        app.MapGet("friends/list", (HttpRequest r) => r.Auth(u =>
            Ok(Friendships.Where(f => f.Item1 == u.userId && !Blocked.Contains(f)).Select(f => Row(u.userId, f.Item2, 2)))));

        // 1 friends now, 2 waiting for the other's verification, 3 already friends, 1100802 the other blocked me
        app.MapGet("friends/add", (HttpRequest r) => r.Auth(u =>
        {
            var to = r.Q("toUserId");
            if (!Users.TryGetValue(to, out var other)) return Fail(1010103, "账号不存在");
            if (Blocked.Contains((to, u.userId))) return Fail(1100802, "你已经被对方拉黑");
            if (Friendships.Contains((u.userId, to))) return Fail(3, "已经是好友");
            var agree = Asked.Remove((to, u.userId));
            if (!agree && other.settings["friendsVerify"] is 1)
            {
                Asked.Add((u.userId, to));
                Note(to, u, 500, "请求加为好友");
                return Fail(2, "等待对方验证");
            }
            Friendships.Add((u.userId, to));
            Friendships.Add((to, u.userId));
            Notes.RemoveAll(n => n.toUserId == u.userId && n.userId == to);
            Note(to, u, agree ? 501 : 508);
            return Ok();
        }));

        app.MapGet("friends/delete", (HttpRequest r) => r.Auth(u =>
        {
            var to = r.Q("toUserId");
            Friendships.Remove((u.userId, to));
            Friendships.Remove((to, u.userId));
            Groups.ForEach(g => g.userIdList.RemoveAll(id => (g.userId, id) == (u.userId, to) || (g.userId, id) == (to, u.userId)));
            Note(to, u, 505);
            return Ok();
        }));

        app.MapGet("friends/blacklist", (HttpRequest r) => r.Auth(u =>
            Page(r, Blocked.Where(b => b.Item1 == u.userId).Select(b => Row(u.userId, b.Item2, -1)))));

        app.MapGet("friends/blacklist/add", (HttpRequest r) => r.Auth(u =>
        {
            Blocked.Add((u.userId, r.Q("toUserId")));
            Note(r.Q("toUserId"), u, 507);
            return Ok();
        }));

        app.MapGet("friends/blacklist/delete", (HttpRequest r) => r.Auth(u =>
        {
            if (!Blocked.Remove((u.userId, r.Q("toUserId")))) return Fail(1050201, "不在黑名单中");
            Note(r.Q("toUserId"), u, 509);
            return Ok();
        }));

        app.MapGet("friends/newFriend/list", (HttpRequest r) => r.Auth(u =>
            Page(r, Notes.Where(n => n.toUserId == u.userId).OrderByDescending(n => n.lastMsgTime))));

        app.MapGet("friendGroup/list", (HttpRequest r) => r.Auth(u => Ok(Groups.Where(g => g.userId == u.userId))));

        // no groupId: a new group
        app.MapGet("friendGroup/save", (HttpRequest r) => r.Q("groupId") == ""
            ? r.Auth(u => { var g = new FriendGroup { userId = u.userId, groupName = r.Q("groupName") }; Groups.Add(g); return Ok(g); })
            : Group(r, (u, g) => { g.groupName = r.Q("groupName"); return Ok(g); }));

        // groupIds: the user's group ids in their new order
        app.MapGet("friendGroup/order", (HttpRequest r) => r.Auth(u =>
        {
            var ids = r.Q("groupIds").Split(',').ToList();
            var mine = Groups.Where(g => g.userId == u.userId).OrderBy(g => ids.IndexOf(g.groupId)).ToList();
            Groups.RemoveAll(mine.Contains);
            Groups.AddRange(mine);
            return Ok();
        }));

        // an empty groupId takes the friend out of every group
        app.MapGet("friendGroup/move", (HttpRequest r) => r.Auth(u =>
        {
            var to = r.Q("toUserId");
            var mine = Groups.Where(g => g.userId == u.userId).ToList();
            if (r.Q("groupId") != "" && !mine.Any(g => g.groupId == r.Q("groupId"))) return Fail(1050101, "分组不存在");
            mine.ForEach(g => { g.userIdList.Remove(to); if (g.groupId == r.Q("groupId")) g.userIdList.Add(to); });
            return Ok();
        }));

        app.MapGet("friendGroup/delete", (HttpRequest r) => Group(r, (u, g) => { Groups.Remove(g); return Ok(); }));

        app.MapGet("user/get", (HttpRequest r) => r.Auth(u =>
        {
            if (!Users.TryGetValue(r.Q("userId"), out var v)) return Fail(1010103, "账号不存在");
            var json = Node(v)!;
            json["remarkName"] = Rel(u.userId, v.userId).remarkName;
            json["describe"] = Rel(u.userId, v.userId).describe;
            json["remark"] = Rel(u.userId, v.userId).remark;
            json["onlinestate"] = ImHub.IsOnline(v.userId) ? 1 : 0;
            foreach (var (k, p) in v.products) json[k] = Node(p);
            return Ok(json);
        }));

        // nickname: a telephone, a user id or part of a nickname
        app.MapGet("user/search", (HttpRequest r) => r.Auth(u =>
        {
            var q = r.Q("nickname");
            return Ok(Users.Values.Where(v => v != u && (v.telephone == q || v.userId == q || v.nickname.Contains(q)))
                .Select(v => new { v.userId, v.nickname, account = v.telephone, v.sex }));
        }));

        // no user carries a label here
        app.MapGet("user/label/list", (HttpRequest r) => r.Auth(u => Ok(Array.Empty<string>())));
    }
}
