/*
 * Turns a bound chat message, or a bare string, into a one-paragraph FlowDocument for display.
 * Text and reply content is stripped of characters matched by DangerousUnicodeRegex. On a copy,
 * media types get a bracketed label, and the content is cut into tokens by
 * MessageContentSplitRegex. Image, Gif, Video and History messages show only their label. Every
 * other type walks the tokens and emits an emoji image, a hyperlink or a plain run for each. A
 * failure on one token yields a gray question mark, while any other failure yields a gray
 * placeholder document.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using MiriNo.Helpers;
using MiriNo.Models;

namespace MiriNo.Resources.Converters;

public class MessageToDocumentConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        try
        {
            // 允许字符串输入并自动包装为 Message（避免绑定时类型不匹配）
            Message msg = value as Message;
            // A Message with blank content is also rebuilt here; since it is not a string, `value
            // as string` gives null and the new Text message gets empty content.
            if (msg == null || string.IsNullOrWhiteSpace(msg.Content))
            {
                msg = new Message { Type = kWCMessageType.Text, Content = value as string ?? string.Empty };
            }
            // 去除危险 Unicode
            if (msg.Type == kWCMessageType.Text || msg.Type == kWCMessageType.Reply)
            {
                // This runs before the copy is made, so when the bound value is a Message its
                // Content is overwritten with the stripped text.
                if (RegexHelper.DangerousUnicodeRegex().IsMatch(msg.Content))
                {
                    msg.Content = RegexHelper.DangerousUnicodeRegex().Replace(msg.Content, "");
                }
            }

            // 处理不同类型：标签写在副本上，绑定的消息保留原内容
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
                case kWCMessageType.RedPacket:
                    msg.Content = "[红包]";
                    break;
                case kWCMessageType.History:
                    msg.Content = "[聊天记录]";
                    break;
            }

            // Matches are taken from the labelled copy, so a Video message tokenizes "[视频]",
            // though only the default branch below uses the matches.
            MatchCollection matches = RegexHelper.MessageContentSplitRegex().Matches(msg.Content);
            Paragraph paragraph = new();
            // Bracketed labels that must never be looked up as emoji files; "[红包]" is not in this
            // list.
            string[] SPECIAL_KEYWORDS = ["[图片]", "[动画]", "[视频]", "[聊天记录]"];

            switch (msg.Type)
            {
                case kWCMessageType.Image:
                    paragraph.Inlines.Add(new Run("[图片]")
                    {
                        FontFamily = new FontFamily("Microsoft JhengHei UI"),
                        FontSize = 14
                    });
                    break;
                case kWCMessageType.Gif:
                    paragraph.Inlines.Add(new Run("[动画]")
                    {
                        FontFamily = new FontFamily("Microsoft JhengHei UI"),
                        FontSize = 14
                    });
                    break;
                case kWCMessageType.Video:
                    paragraph.Inlines.Add(new Run("[视频]")
                    {
                        FontFamily = new FontFamily("Microsoft JhengHei UI"),
                        FontSize = 14
                    });
                    break;
                case kWCMessageType.History:
                    paragraph.Inlines.Add(new Run("[聊天记录]")
                    {
                        FontFamily = new FontFamily("Microsoft JhengHei UI"),
                        FontSize = 14
                    });
                    break;
                // RedPacket lands here: its "[红包]" label passes the keyword check, so it is shown
                // as an emoji image if 红包.png exists in the emoji folder, otherwise as plain text.
                default:
                    foreach (Match match in matches)
                    {
                        try
                        {
                            if (match.Value.StartsWith('[') && match.Value.EndsWith(']') && !SPECIAL_KEYWORDS.Contains(match.Value))//匹配为表情，排除特殊表情
                            {
                                // Strips the brackets, so "[微笑]" becomes "微笑"; each Trim removes
                                // that character from both ends.
                                string emojiName = match.Value.Trim('[').Trim(']');
                                // With no "<name>.png" in EmojiFolderPath, the token is kept as
                                // literal bracketed text, and continue skips the image path.
                                if (!File.Exists(Path.Combine(Applicate.LocalConfigData.EmojiFolderPath, emojiName) + ".png"))
                                {
                                    paragraph.Inlines.Add(new Run(match.Value)
                                    {
                                        FontFamily = new FontFamily("Microsoft JhengHei UI"),
                                        FontSize = 14
                                    });
                                    continue;
                                }
                                // The emoji is rendered as an 18×18 image inline with the text;
                                // RichTextBoxMaxWidthConverter assumes the same 18 px per emoji
                                // when it estimates bubble width.
                                var uiContainer = new InlineUIContainer(new Image
                                {
                                    Source = new BitmapImage(new(Path.Combine(Applicate.LocalConfigData.EmojiFolderPath, emojiName) + ".png", UriKind.RelativeOrAbsolute)),
                                    Width = 18,
                                    Height = 18
                                });
                                paragraph.Inlines.Add(uiContainer);
                            }
                            else if (Uri.IsWellFormedUriString(match.Value, UriKind.Absolute))//匹配为网址
                            {
                                // Only tokens that form a well-formed absolute URI become links;
                                // the Run shows the token unchanged.
                                Hyperlink hyperlink = new(new Run(match.Value)) { NavigateUri = new Uri(match.Value) };
                                paragraph.Inlines.Add(hyperlink);
                            }
                            else//纯文字
                            {
                                paragraph.Inlines.Add(new Run(match.Value)
                                {
                                    FontFamily = new FontFamily("Microsoft JhengHei UI"),
                                    FontSize = 14
                                });
                            }
                        }
                        catch (Exception)
                        {
                            // Catching per token keeps the rest of the message visible; only the
                            // failing token becomes a gray "?".
                            paragraph.Inlines.Add(new Run("?")
                            {
                                FontFamily = new FontFamily("Microsoft JhengHei UI"),
                                FontSize = 14,
                                Foreground = Brushes.Gray
                            });
                        }
                    }
                    break;
            }
            return new FlowDocument(paragraph);
        }
        catch (Exception)
        {
            // Any failure outside the token loop replaces the whole message with a gray "消息内容无法显示"
            // (message cannot be displayed).
            var paragraph = new Paragraph();
            paragraph.Inlines.Add(new Run("消息内容无法显示")
            {
                FontFamily = new FontFamily("Microsoft JhengHei UI"),
                FontSize = 14,
                Foreground = Brushes.Gray
            });
            return new FlowDocument(paragraph);
        }
    }

    /// <summary>
    /// One-way only: a binding that writes back from the document throws.
    /// </summary>
    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
