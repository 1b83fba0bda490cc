// Stand-in for the chat server: starts the in-memory minimal API (one MapXxx per area file). Not a real chat server.
namespace ChatServer;

public static class Program
{
    public static void Main(string[] args) => Build(args).Run();

    public static WebApplication Build(string[] args)
    {
        var app = WebApplication.CreateBuilder(args).Build();
        app.UseWebSockets();
        // one request at a time touches the shared state (the IM socket stays outside)
        app.Use(async (ctx, next) =>
        {
            if (ctx.WebSockets.IsWebSocketRequest) { await next(); return; }
            await Store.Gate.WaitAsync();
            try { await next(); } finally { Store.Gate.Release(); }
        });
        app.MapUser();
        app.MapFriend();
        app.MapContacts();
        app.MapRoom();
        app.MapMessage();
        app.MapRedPacket();
        app.MapUpload();
        app.MapGroups();
        app.MapChat();
        app.MapSettings();
        app.MapIm();
        return app;
    }
}
