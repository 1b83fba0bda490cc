// Stand-in for the chat server: wallet balance, pay PIN, pay keys, payment codes and red packets (send, detail,
// open, records). Plain in-memory answers; not a real chat server.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using static ChatServer.Store;

namespace ChatServer;

/// <summary>type 2 is split at random, any other type evenly; status 1 open, 2 all taken, 3 expired (rest refunded).</summary>
public class Packet
{
    public string id { get; set; } = NewId();
    public long userId { get; set; }
    public string userName { get; set; } = "";
    public int type { get; set; }
    public decimal money { get; set; }
    public int count { get; set; }
    public string greetings { get; set; } = "";
    public string roomJid { get; set; } = "";
    public long toUserId { get; set; }
    public long sendTime { get; set; } = Now();
    public long outTime { get; set; } = Now() + 86400;
    public decimal over { get; set; }
    public int receiveCount { get; set; }
    public int status { get; set; } = 1;
    public int randJ { get; set; }
    public List<long> userIds { get; set; } = [];
    public List<Receiver> list = [];
}

public class Receiver
{
    public string id { get; set; } = NewId();
    public decimal money { get; set; }
    public string redId { get; set; } = "";
    public long sendId { get; set; }
    public string sendName { get; set; } = "";
    public long time { get; set; } = Now();
    public long userId { get; set; }
    public string userName { get; set; } = "";
}

public static class RedPacketApi
{
    public static readonly List<Packet> Packets = [];
    static readonly HashSet<string> Codes = [];

    /// <summary>null when u may open p, else the reason as a failing reply holding the detail.</summary>
    static object? Refuse(Packet p, User u)
    {
        if (p.status == 1 && Now() > p.outTime)
        {
            p.status = 3;
            Users[p.userId.ToString()].balance += p.over;
        }
        var detail = new { packet = p, p.list };
        return p.userIds.Contains(long.Parse(u.userId)) ? Fail(100101, "你已经领过这个红包了", detail)
            : p.status == 2 ? Fail(100102, "红包已领完", detail)
            : p.status == 3 ? Fail(100103, "红包已过期", detail)
            : p.roomJid == "" && p.toUserId.ToString() != u.userId ? Fail(100104, "这个红包不是发给你的", detail)
            : null;
    }

    static object WithPacket(HttpRequest r, Func<User, Packet, object> f) => r.Auth(u =>
        Packets.FirstOrDefault(p => p.id == r.Q("id")) is { } p ? f(u, p) : Fail(100105, "红包不存在"));

    static IEnumerable<T> Page<T>(IEnumerable<T> items, HttpRequest r)
    {
        var size = int.TryParse(r.Q("pageSize"), out var s) ? s : 20;
        return items.Reverse().Skip((int.TryParse(r.Q("pageIndex"), out var i) ? i : 0) * size).Take(size);
    }

    public static void MapRedPacket(this WebApplication app)
    {
        app.MapGet("user/getUserMoeny", (HttpRequest r) => r.Auth(u => Ok(new { balance = u.balance.ToString("0.00") })));

        app.MapGet("authkeys/uploadPayKey", (HttpRequest r) => r.Auth(u =>
        {
            (u.payPrivateKey, u.payPublicKey) = (r.Q("privateKey"), r.Q("publicKey"));
            return Ok();
        }));

        app.MapGet("authkeys/getPayPrivateKey", (HttpRequest r) => r.Auth(u => Ok(new { privateKey = u.payPrivateKey, publicKey = u.payPublicKey })));

        // payPassword = MD5 hex of the PIN; the old one must match once one is set
        app.MapGet("user/update/payPassword", (HttpRequest r) => r.Auth(u =>
        {
            if (u.payPassword != "" && r.Q("oldPayPassword") != u.payPassword) return Fail(1050104, "原支付密码错误");
            u.payPassword = r.Q("payPassword");
            return Ok();
        }));

        // a one-time code that the next sendRedPacket must carry; mac = base64 HMAC-MD5(key payPassword, userId + salt)
        app.MapGet("transaction/getCode", (HttpRequest r) => r.Auth(u =>
        {
            if (u.payPassword == "") return Fail(1050105, "请先设置支付密码");
            if (r.Q("mac") != Convert.ToBase64String(HMACMD5.HashData(Encoding.UTF8.GetBytes(u.payPassword), Encoding.UTF8.GetBytes(u.userId + r.Q("salt")))))
                return Fail(1050106, "支付密码错误");
            var codeId = NewId();
            Codes.Add(codeId);
            return Ok(new { codeId });
        }));

        // data = JSON {type, moneyStr, count, greetings, roomJid, toUserId, time, mac}; answers the packet
        app.MapGet("redPacket/sendRedPacket/v3", (HttpRequest r) => r.Auth(u =>
        {
            if (!Codes.Remove(r.Q("codeId"))) return Fail(1050101, "支付码无效");
            var d = JsonSerializer.Deserialize<Dictionary<string, string?>>(r.Q("data"))!;
            var money = decimal.Parse(d["moneyStr"]!);
            var count = int.Parse(d["count"]!);
            if (count <= 0 || money < count * 0.01m) return Fail(1050102, "红包金额无效");
            if (money > u.balance) return Fail(1050103, "余额不足");
            u.balance -= money;
            var p = new Packet
            {
                userId = long.Parse(u.userId), userName = u.nickname, type = int.TryParse(d.GetValueOrDefault("type"), out var t) ? t : 1,
                money = money, over = money, count = count, greetings = d.GetValueOrDefault("greetings") ?? "", roomJid = d.GetValueOrDefault("roomJid") ?? "",
                toUserId = long.TryParse(d.GetValueOrDefault("toUserId"), out var to) ? to : 0,
            };
            Packets.Add(p);
            return Ok(p);
        }));

        // resultCode 1 means I may open it; otherwise the reason, with the detail all the same
        app.MapGet("redPacket/getRedPacket", (HttpRequest r) => WithPacket(r, (u, p) => Refuse(p, u) ?? Ok(new { packet = p, p.list })));

        app.MapGet("redPacket/openRedPacket", (HttpRequest r) => WithPacket(r, (u, p) =>
        {
            if (Refuse(p, u) is { } no) return no;
            var left = p.count - p.receiveCount;
            var money = left == 1 ? p.over
                : p.type == 2 ? Math.Max(0.01m, Math.Round(p.over / left * 2 * (decimal)Random.Shared.NextDouble(), 2))
                : Math.Round(p.money / p.count, 2, MidpointRounding.ToZero);
            money = Math.Min(money, p.over - (left - 1) * 0.01m);
            p.list.Add(new Receiver { money = money, redId = p.id, sendId = p.userId, sendName = p.userName, userId = long.Parse(u.userId), userName = u.nickname });
            p.userIds.Add(long.Parse(u.userId));
            p.over -= money;
            u.balance += money;
            if (++p.receiveCount == p.count) p.status = 2;
            return Ok(new { packet = p, p.list });
        }));

        app.MapGet("redPacket/getRedReceiveList", (HttpRequest r) => r.Auth(u =>
            Ok(Page(Packets.SelectMany(p => p.list).Where(x => x.userId.ToString() == u.userId).OrderBy(x => x.time), r))));

        app.MapGet("redPacket/getSendRedPacketList", (HttpRequest r) => r.Auth(u =>
            Ok(Page(Packets.Where(p => p.userId.ToString() == u.userId), r))));
    }
}
