// Stand-in for the chat server: config, register/login/logout, user settings, the org employee switch and
// per-user values. Plain in-memory answers; not a real chat server.
using static ChatServer.Store;

namespace ChatServer;

public static class UserApi
{
    public static void MapUser(this WebApplication app)
    {
        app.MapGet("config", (HttpRequest r) =>
        {
            var self = $"{r.Scheme}://{r.Host}";
            return Ok(new
            {
                apiUrl = self + "/", uploadUrl = self + "/", registerInviteCode = 0,
                autoCreateGroupLimit = new { at = 10, e68 = 10, qy = 10, l8 = 10 },
                imUrl = $"{(r.IsHttps ? "wss" : "ws")}://{r.Host}/im",
            });
        });

        app.MapGet("verify/telephone", (HttpRequest r) =>
            Find(r.Q("areaCode"), r.Q("telephone")) == null ? Ok() : Fail(100102, "该手机号已注册"));

        app.MapGet("user/register/v1", (HttpRequest r) =>
        {
            var d = Open(r);
            if (d == null) return Fail(1010102, "参数校验失败");
            if (Find(d["areaCode"], d["telephone"]) != null) return Fail(100102, "该手机号已注册");
            var u = new User
            {
                userId = (100000 + Users.Count).ToString(), telephone = d["telephone"], areaCode = d["areaCode"], password = d["password"],
                nickname = d["nickname"], sex = int.TryParse(d.GetValueOrDefault("sex"), out var s) ? s : 0,
                birthday = long.TryParse(d.GetValueOrDefault("birthday"), out var b) ? b : 0,
            };
            Users[u.userId] = u;
            return Session(u, r);
        });

        // data = AES{account (telephone or userId), areaCode, password (MD5 hex), mac}, salt, deviceType, address
        app.MapGet("user/login/v1", (HttpRequest r) =>
        {
            var d = Open(r);
            if (d == null) return Fail(1010102, "参数校验失败");
            var u = Find(d.GetValueOrDefault("areaCode") ?? "", d["account"]) ?? Users.GetValueOrDefault(d["account"]);
            if (u == null) return Fail(1010103, "账号不存在");
            return u.password == d["password"] ? Session(u, r) : Fail(1010101, "密码错误");
        });

        app.MapGet("user/logout", (HttpRequest r) => r.Auth(u =>
        {
            var token = r.Q("access_token");
            Tokens.Remove(token);
            ImHub.End(token);
            u.devices.RemoveAll(x => x.token == token);
            return Ok();
        }));

        app.MapGet("user/settings", (HttpRequest r) => r.Auth(u => Ok(u.settings)));

        app.MapGet("user/settings/update", (HttpRequest r) => r.Auth(u =>
        {
            foreach (var (k, v) in r.Query)
                if (u.settings.TryGetValue(k, out var old))
                    u.settings[k] = old switch { int => int.Parse(v!), double => double.Parse(v!), _ => v.ToString() };
            return Ok();
        }));

        // one company and department: every user is an employee of it, paused until the service mode is opened
        app.MapGet("org/employee/findEmployee", (HttpRequest r) => r.Auth(u =>
            Ok(new { companyId = r.Q("companyId"), departmentId = r.Q("departmentId"), u.userId, u.isPause })));

        app.MapGet("org/employee/updateEmployee", (HttpRequest r) => r.Auth(u =>
        {
            u.isPause = int.Parse(r.Q("isPause"));
            return Ok();
        }));

        app.MapGet("user/getOnLine", (HttpRequest r) => r.Auth(u => Ok(ImHub.IsOnline(r.Q("userId")) ? 1 : 0)));

        app.MapGet("user/updateRemark", (HttpRequest r) => r.Auth(u =>
        {
            Rel(u.userId, r.Q("toUserId")).remark = r.Q("remark");
            return Ok();
        }));

        app.MapGet("user/setUserProductAccount", (HttpRequest r) => r.Auth(u =>
        {
            if (!Users.TryGetValue(r.Q("toUserId"), out var to)) return Fail(1010103, "账号不存在");
            var p = new { account = r.Q("account"), level = 0 };
            to.products[r.Q("productName")] = p;
            return Ok(p);
        }));
    }

    static User? Find(string areaCode, string telephone) =>
        Users.Values.FirstOrDefault(u => u.telephone == telephone && u.areaCode == areaCode);
}
