// Stand-in for the chat server: the shared in-memory state, the reply envelope and the register/login
// payload cipher. Not a real chat server; nothing is kept on disk.
// Convention: properties are what the client sees as JSON, public fields are server-side state.
using System.Globalization;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace ChatServer;

public class User
{
    public string userId { get; set; } = "";
    public string nickname { get; set; } = "";
    public string telephone { get; set; } = "";
    public string areaCode { get; set; } = "";
    public int sex { get; set; }
    public long birthday { get; set; }
    public string? avatar { get; set; }
    public string password = "", payPassword = "", payPublicKey = "", payPrivateKey = "";
    public decimal balance = Store.OpeningBalance;
    public int isPause = 1;
    public List<Device> devices = [];
    public Dictionary<string, object> products = [];
    public Dictionary<string, object> settings = new(StringComparer.OrdinalIgnoreCase)
    {
        ["allowAtt"] = 1, ["allowGreet"] = 1, ["authSwitch"] = 0, ["chatRecordTimeOut"] = "-1", ["chatSyncTimeLen"] = -1.0,
        ["closeTelephoneFind"] = 0, ["friendFromList"] = "1,2,3,4,5", ["friendsVerify"] = 1, ["isEncrypt"] = 0, ["isKeepalive"] = 1,
        ["isOpenPrivacyPosition"] = 0, ["isShowMsgState"] = 1, ["isSkidRemoveHistoryMsg"] = 0, ["isTyping"] = 1, ["isUseGoogleMap"] = 0,
        ["isVibration"] = 1, ["multipleDevices"] = 1, ["nameSearch"] = 1, ["openService"] = 0, ["phoneSearch"] = 1,
        ["showLastLoginTime"] = -1.0, ["showTelephone"] = -1.0,
    };
}

public class Device
{
    public string deviceType { get; set; } = "";
    public string ip { get; set; } = "";
    public string address { get; set; } = "";
    public string token = "";
}

/// <summary>What one user keeps about another (remarks; friendship itself is kept by ContactsApi).</summary>
public class Friend
{
    public string userId { get; set; } = "";
    public string toUserId { get; set; } = "";
    public string? remarkName { get; set; }
    public string? describe { get; set; }
    public string? remark { get; set; }
}

public static class Store
{
    public const decimal OpeningBalance = 100m;
    public static readonly SemaphoreSlim Gate = new(1);
    public static readonly Dictionary<string, User> Users = [];
    public static readonly Dictionary<string, string> Tokens = [];
    public static readonly List<Friend> Friends = [];
    public static readonly Dictionary<string, (byte[] Bytes, string Type)> Files = [];
    public static readonly JsonSerializerOptions Web = new(JsonSerializerDefaults.Web);

    public static string NewId() => Guid.NewGuid().ToString("N")[..24];
    public static long Now() => DateTimeOffset.UtcNow.ToUnixTimeSeconds();
    public static string Q(this HttpRequest r, string key) => r.Query[key].ToString();

    public static object Ok(object? data = null) => new { resultCode = 1, resultMsg = "", data };
    public static object Fail(int code, string msg, object? data = null) => new { resultCode = code, resultMsg = msg, data };

    /// <summary>Runs f for the user of the access_token parameter; an unknown token fails.</summary>
    public static object Auth(this HttpRequest r, Func<User, object> f) =>
        Tokens.TryGetValue(r.Q("access_token"), out var id) ? f(Users[id]) : Fail(1030101, "登录已失效，请重新登录");

    public static Friend Rel(string me, string to)
    {
        var f = Friends.FirstOrDefault(x => x.userId == me && x.toUserId == to);
        if (f == null) Friends.Add(f = new Friend { userId = me, toUserId = to });
        return f;
    }

    /// <summary>Sets every plain property of o that the query names (keys are case-insensitive), except skip.</summary>
    public static void Set(object o, HttpRequest r, params string[] skip)
    {
        foreach (var p in o.GetType().GetProperties())
            if (!skip.Contains(p.Name) && r.Query.TryGetValue(p.Name, out var v) && (p.PropertyType.IsPrimitive || p.PropertyType == typeof(string)))
                p.SetValue(o, Convert.ChangeType(v.ToString(), p.PropertyType, CultureInfo.InvariantCulture));
    }

    // register/login payload: AES-128-ECB/PKCS7 with key MD5(""), base64; mac = base64 HMAC-MD5 (same key)
    // over the payload's values in ordinal key order followed by the salt.
    static readonly byte[] Key = MD5.HashData([]);

    public static string Enc(string s)
    {
        using var aes = Aes.Create();
        aes.Key = Key;
        return Convert.ToBase64String(aes.EncryptEcb(Encoding.UTF8.GetBytes(s), PaddingMode.PKCS7));
    }

    /// <summary>Opens the data parameter; null when it does not decrypt or its mac does not match.</summary>
    public static Dictionary<string, string>? Open(HttpRequest r)
    {
        try
        {
            using var aes = Aes.Create();
            aes.Key = Key;
            var d = JsonSerializer.Deserialize<Dictionary<string, string>>(aes.DecryptEcb(Convert.FromBase64String(r.Q("data")), PaddingMode.PKCS7))!;
            d.Remove("mac", out var mac);
            var text = string.Concat(d.OrderBy(k => k.Key, StringComparer.Ordinal).Select(k => k.Value)) + r.Q("salt");
            return mac == Convert.ToBase64String(HMACMD5.HashData(Key, Encoding.UTF8.GetBytes(text))) ? d : null;
        }
        catch (Exception e) when (e is FormatException or CryptographicException or JsonException) { return null; }
    }

    /// <summary>Issues a token, records the device and answers the encrypted user JSON.</summary>
    public static object Session(User u, HttpRequest r)
    {
        var token = Guid.NewGuid().ToString("N");
        Tokens[token] = u.userId;
        u.devices.Add(new Device { deviceType = r.Q("deviceType"), ip = r.HttpContext.Connection.RemoteIpAddress?.ToString() ?? "", address = r.Q("address"), token = token });
        var json = JsonSerializer.SerializeToNode(u, Web)!;
        json["access_token"] = token;
        return Ok(new { data = Enc(json.ToJsonString()) });
    }

    public static JsonNode? Node(object? o) => JsonSerializer.SerializeToNode(o, Web);
}
