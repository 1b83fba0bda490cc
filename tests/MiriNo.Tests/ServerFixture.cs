using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using MiriNo.Models;
using MiriNo.Services;
using Xunit;

// The tests share static client state (Applicate, DBSetting.DataFolder), so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MiriNo.Tests;

/// <summary>
/// The stand-in chat server started in-process on a free 127.0.0.1 port, the client's config loaded from it,
/// and a provider with the "RetryClient" for the services. Tests that use it join the "server" collection.
/// </summary>
public sealed class ServerFixture : IAsyncLifetime
{
    static long _phone = 13800000000;
    WebApplication _app = null!;

    public string Url { get; private set; } = "";
    public IServiceProvider Provider { get; } = new ServiceCollection().AddHttpClient("RetryClient").Services.BuildServiceProvider();

    public async Task InitializeAsync()
    {
        _app = ChatServer.Program.Build(["--urls", "http://127.0.0.1:0", "--Logging:LogLevel:Default=Warning"]);
        await _app.StartAsync();
        Url = _app.Urls.First() + "/";
        await ConfigService.LoadAsync(Url);
    }

    public async Task DisposeAsync() => await _app.DisposeAsync();

    public static string NextPhone() => Interlocked.Increment(ref _phone).ToString();

    /// <summary>Registers a new user through RegisterInfoService and signs it in (Applicate.MyAccount and Access_Token).</summary>
    public async Task<DataOfUserDetail> NewUser(string password = "secret", string? avatarPath = null)
    {
        var phone = NextPhone();
        var result = await new RegisterInfoService(Provider).RequestHttpRegist("u" + phone, "1", "0", "1", "0", "0", avatarPath, phone, password, "86", null, null);
        Assert.Equal(1, result!.resultCode);
        As(Applicate.MyAccount);
        return Applicate.MyAccount;
    }

    /// <summary>Acts as that user from here on.</summary>
    public static void As(DataOfUserDetail user) => (Applicate.MyAccount, Applicate.Access_Token) = (user, user.access_token);
}

[CollectionDefinition("server")]
public class ServerCollection : ICollectionFixture<ServerFixture>;
