/*
 * Downloads a user's avatar from the API server over the named "RetryClient" HTTP client, decodes
 * it into a frozen WPF bitmap and keeps it in the shared memory cache. The cache key combines the
 * user id with the thumbnail flag, so a user's full-size image and 64-pixel-wide thumbnail are
 * cached as separate entries.
 */
using Microsoft.Extensions.Caching.Memory;
using MiriNo.Models;
using System.Windows.Media.Imaging;

namespace MiriNo.Services
{
    /// <summary>
    /// 头像：从服务器读取用户头像，并在内存中缓存
    /// </summary>
    public class AvatarService
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly IMemoryCache _cache;

        public AvatarService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
            _cache = provider.GetRequiredService<IMemoryCache>();
        }

        /// <summary>
        /// 读取头像，缓存 minutes 分钟；refresh 为 true 时不用缓存；isThumb 按缩略图解码；没有头像时返回 null
        /// </summary>
        public async Task<BitmapImage> LoadAvatarAsync(Friend f, int minutes = 60, bool refresh = false, bool isThumb = false)
        {
            // Example: user 1001 requested as a thumbnail gives the key "avatar_1001_True", while
            // the full-size image uses "avatar_1001_False".
            var key = $"avatar_{f.UserId}_{isThumb}";
            // With refresh set, the cached entry is not read, but the freshly downloaded image
            // still replaces it at the end.
            if (!refresh && _cache.TryGetValue(key, out BitmapImage? cached)) return cached;
            var response = await _httpClientFactory.CreateClient("RetryClient").GetAsync(Applicate.URLDATA.data.apiUrl + "avatar/" + f.UserId);
            if (!response.IsSuccessStatusCode) return null;
            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole stream during EndInit, so the bitmap does not need the
            // MemoryStream after that.
            image.CacheOption = BitmapCacheOption.OnLoad;
            if (isThumb) image.DecodePixelWidth = 64;
            image.StreamSource = new MemoryStream(await response.Content.ReadAsByteArrayAsync());
            image.EndInit();
            // Freezing makes the bitmap read-only, so the one cached instance can be handed to
            // callers on any thread.
            image.Freeze();
            // Set returns the stored image, so this caller and later cache hits share the same
            // instance. The entry expires a fixed number of minutes after it is stored.
            return _cache.Set(key, image, TimeSpan.FromMinutes(minutes));
        }
    }
}
