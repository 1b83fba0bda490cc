/*
 * Builds the one-line preview document for a friend entry at font size 12. It shows the friend's
 * last content, prefixed by lastContentPrefix and a colon when that prefix is not blank.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Documents;
using MiriNo.Models;

namespace MiriNo.Resources.Converters;

public class StringToDocumentConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        Run run = new();
        Friend? friend = value as Friend;
        // Non-Friend values and blank content still yield a document, holding an empty run.
        if (friend == null || string.IsNullOrWhiteSpace(friend.Content))
            run = new Run(string.Empty) { 
                FontFamily = new System.Windows.Media.FontFamily("Microsoft JhengHei UI"),
                FontSize = 12
            };
        else
        {
            // For example, prefix "A" and content "hi" show as "A:hi".
            run = new Run((string.IsNullOrWhiteSpace(friend.lastContentPrefix) ? string.Empty : friend.lastContentPrefix + ":") + friend.Content)
            {
                FontFamily = new System.Windows.Media.FontFamily("Microsoft JhengHei UI"),
                FontSize = 12
            };
            
        }
        var paragraph = new Paragraph();
        paragraph.Inlines.Add(run);
        return new FlowDocument(paragraph);
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotSupportedException();
    }
}
