/*
 * Uploads a local file as a user's avatar. From returns a fresh engine holding the path, and
 * UploadAvatar posts that file with the user id as multipart form data to the upload server. The
 * result goes to the callback. All engines share one static HttpClient.
 */
using MiriNo.Models.APIs.ResponseModels;
using Newtonsoft.Json;

namespace MiriNo.API.upload
{
    /// <summary>
    /// 文件上传（头像）
    /// </summary>
    public class UploadEngine
    {
        private static readonly HttpClient _client = new();
        private string? _path;

        public static UploadEngine Instance { get; } = new();

        /// <summary>
        /// 选定要上传的文件
        /// </summary>
        public UploadEngine From(string? path) => new() { _path = path };

        /// <summary>
        /// 上传为该用户的头像，完成后回调是否成功
        /// </summary>
        public async Task UploadAvatar(string userId, Action<bool> callback)
        {
            var ok = false;
            try
            {
                using var form = new MultipartFormDataContent
                {
                    { new StringContent(userId), "userId" },
                    { new ByteArrayContent(await File.ReadAllBytesAsync(_path!)), "file", Path.GetFileName(_path!) },
                };
                var response = await _client.PostAsync(Applicate.URLDATA.data.uploadUrl + "upload/UploadServlet", form);
                // Success needs both a 2xx status and resultCode 1 in the JSON body, so a 2xx
                // reply with any other code still reports false.
                ok = response.IsSuccessStatusCode && JsonConvert.DeserializeObject<ApiResponse>(await response.Content.ReadAsStringAsync())?.resultCode == 1;
            }
            catch (Exception e) when (e is IOException or HttpRequestException) { }
            callback(ok);
        }
    }
}
