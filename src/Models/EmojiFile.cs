namespace MiriNo.Models
{
    /// <summary>
    /// 表情图片（完整路径）
    /// </summary>
    public record EmojiFile(string FilePath);

    /// <summary>
    /// 动图（Res/Gif 下的文件名）
    /// </summary>
    public record GifFile(string FileName);
}
