// Stand-in for the WPF-UI library: switching the app's light/dark brushes.
using System.Windows;
using System.Windows.Media;

namespace Wpf.Ui.Appearance;

public enum ApplicationTheme { Light, Dark }

public static class ApplicationThemeManager
{
    private static ApplicationTheme _theme;

    public static ApplicationTheme GetAppTheme() => _theme;

    public static void Apply(ApplicationTheme theme)
    {
        _theme = theme;
        var dark = theme == ApplicationTheme.Dark;
        Application.Current.Resources["ApplicationBackgroundBrush"] = new SolidColorBrush(dark ? Color.FromRgb(0x20, 0x20, 0x20) : Colors.White);
        Application.Current.Resources["TextFillColorPrimaryBrush"] = dark ? Brushes.White : Brushes.Black;
    }
}
