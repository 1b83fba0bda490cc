// Stand-in for the chat server: file upload (kept in memory) and serving the files and avatars. Not a real chat server.
using static ChatServer.Store;

namespace ChatServer;

public static class UploadApi
{
    public static void MapUpload(this WebApplication app)
    {
        // multipart part "file"; with a userId (form or query) the file becomes that user's avatar
        app.MapPost("upload/UploadServlet", async (HttpRequest r) =>
        {
            var form = await r.ReadFormAsync();
            var file = form.Files["file"];
            if (file == null) return Fail(1020101, "没有文件");
            using var ms = new MemoryStream();
            await file.CopyToAsync(ms);
            var id = NewId();
            Files[id] = (ms.ToArray(), file.ContentType ?? "application/octet-stream");
            var url = $"{r.Scheme}://{r.Host}/files/{id}";
            var userId = form["userId"].ToString() is { Length: > 0 } f ? f : r.Q("userId");
            if (Users.TryGetValue(userId, out var u)) u.avatar = url;
            return Ok(new { url, name = file.FileName, size = ms.Length });
        });

        app.MapGet("files/{id}", (string id) => Files.TryGetValue(id, out var f) ? Results.File(f.Bytes, f.Type) : Results.NotFound());

        app.MapGet("avatar/{userId}", (string userId) =>
            Users.TryGetValue(userId, out var u) && u.avatar != null ? Results.Redirect(u.avatar) : Results.NotFound());
    }
}
