/*
 * Estimates a width for a message bubble from the bound Message or string, capped at 400. Media
 * types are measured by their label on a copy. Bracketed non-keyword pieces from EmojiPatternRegex
 * count as 18 px emoji. The remaining text is measured with FormattedText in Microsoft JhengHei UI
 * at the main window's DPI.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using MiriNo.Helpers;
using MiriNo.Models;

namespace MiriNo.Resources.Converters;

public class RichTextBoxMaxWidthConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        int fontSize = 14;
        // A bare string is measured at font size 20 instead of 14, and gets 15 px of padding
        // instead of 25.
        if (value is string s)
        {
            value = new Message { Content = s };
            fontSize = 20;
        }
        Message msg = value as Message;
        // Blank or non-message input takes the full 400 width.
        if (msg == null || string.IsNullOrWhiteSpace(msg.Content))
            return 400;
        // 媒体消息按标签估宽，标签写在副本上，绑定的消息保留原内容
        msg = new Message { Type = msg.Type, Content = msg.Content };
        switch (msg.Type)
        {
            case kWCMessageType.Image:
                msg.Content = "[图片]";
                break;
            case kWCMessageType.Gif:
                msg.Content = "[动画]";
                break;
            case kWCMessageType.Video:
                msg.Content = "[视频]";
                break;
            case kWCMessageType.History:
                msg.Content = "[聊天记录]";
                break;
        }
        if (msg.Content == null)
            msg.Content = string.Empty;
        int emojiCount = 0;
        string noEmojiText = null;
        string[] SPECIAL_KEYWORDS = ["[图片]", "[动画]", "[视频]", "[聊天记录]"];
        var groups = RegexHelper.EmojiPatternRegex().Split(msg.Content);
        foreach (var item in groups)
        {
            if (item.StartsWith('[') && item.EndsWith(']') && !SPECIAL_KEYWORDS.Contains(item))
            {
                emojiCount++;
                continue;
            }
            noEmojiText += item;
        }

        var typeface = new Typeface("Microsoft JhengHei UI");
        double textWidth = new FormattedText(noEmojiText, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface, fontSize, Brushes.Black, VisualTreeHelper.GetDpi(Application.Current.MainWindow).PixelsPerDip).Width;
        // Example at size 14: text measuring 100 px with two emoji gives 100 + 25 + 36 = 161; any
        // result above 400 is clamped to 400.
        textWidth += fontSize == 14 ? 25 : 15;
        textWidth += emojiCount * 18; //Emoji占18像素宽（大概）
        return textWidth > 400 ? 400 : textWidth;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
