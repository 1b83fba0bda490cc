// Stand-in for the WPF-UI library: the plain controls, icons and enums the app's code and XAML use.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Wpf.Ui.Controls;

public enum ControlAppearance { Primary, Secondary, Info, Dark, Light, Danger, Success, Caution, Transparent }

public enum SymbolRegular { ErrorCircle12 = 0xE5ED, ErrorCircle24 = 0xF3F2, Add16 = 0xF108, PeopleAdd16 = 0xF5AB, GroupList24 = 0xF467, GroupAdd24 = 0xF466 }

public delegate void TypedEventHandler<in TSender, in TArgs>(TSender sender, TArgs args)
    where TSender : DependencyObject where TArgs : RoutedEventArgs;

public interface INavigationAware
{
    void OnNavigatedTo();
    void OnNavigatedFrom();
}

public abstract class IconElement : Decorator { }

/// <summary>Shows the glyph of a symbol; filled draws it bold.</summary>
public class SymbolIcon : IconElement
{
    /// <summary>
    /// This stub draws glyphs with the Segoe Fluent Icons font and shows Filled as bold text.
    /// WPF-UI's SymbolIcon instead uses its bundled Fluent System Icons fonts and switches to the
    /// filled font for Filled.
    /// </summary>
    private readonly System.Windows.Controls.TextBlock _glyph = new() { FontFamily = new FontFamily("Segoe Fluent Icons"), FontSize = 14 };
    private SymbolRegular _symbol;

    public SymbolIcon() => Child = _glyph;

    public SymbolIcon(SymbolRegular symbol, double fontSize = 14, bool filled = false) : this()
    {
        Symbol = symbol;
        _glyph.FontSize = fontSize;
        Filled = filled;
    }

    public SymbolRegular Symbol
    {
        get => _symbol;
        set { _symbol = value; _glyph.Text = ((char)value).ToString(); }
    }

    public bool Filled
    {
        get => _glyph.FontWeight == FontWeights.Bold;
        set => _glyph.FontWeight = value ? FontWeights.Bold : FontWeights.Normal;
    }
}

/// <summary>A button whose Icon is its content when it has no other.</summary>
public class Button : System.Windows.Controls.Button
{
    public static readonly DependencyProperty IconProperty = DependencyProperty.Register(nameof(Icon), typeof(IconElement), typeof(Button),
        new PropertyMetadata(null, (d, e) => { var b = (Button)d; if (b.Content == null || b.Content == e.OldValue) b.Content = e.NewValue; }));

    public IconElement? Icon { get => (IconElement?)GetValue(IconProperty); set => SetValue(IconProperty, value); }
}

public class MenuItem : System.Windows.Controls.MenuItem { }

public class TextBox : System.Windows.Controls.TextBox { }

public class TextBlock : System.Windows.Controls.TextBlock { }

public class ListView : System.Windows.Controls.ListView { }

public class VirtualizingItemsControl : ItemsControl
{
    public VirtualizingItemsControl() => ItemsPanel = new ItemsPanelTemplate(new FrameworkElementFactory(typeof(VirtualizingStackPanel)));
}

/// <summary>A text box holding a password: Text shows one mask character per password character.</summary>
public class PasswordBox : TextBox
{
    public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register(nameof(Password), typeof(string), typeof(PasswordBox),
        new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((PasswordBox)d).Mask()));

    private bool _syncing;

    public string Password { get => (string)GetValue(PasswordProperty); set => SetValue(PasswordProperty, value); }

    private void Mask()
    {
        if (_syncing) return;
        var caret = CaretIndex;
        _syncing = true;
        Text = new string('•', Password?.Length ?? 0);
        CaretIndex = caret;
        _syncing = false;
    }

    protected override void OnTextChanged(TextChangedEventArgs e)
    {
        if (!_syncing)
        {
            var password = Password ?? "";
            foreach (var c in e.Changes)
                password = password.Remove(c.Offset, c.RemovedLength).Insert(c.Offset, Text.Substring(c.Offset, c.AddedLength));
            Password = password;
            Mask();
        }
        base.OnTextChanged(e);
    }
}

/// <summary>Opens its content in a popup while IsOpen; raises Closed when it shuts.</summary>
public class Flyout : ContentControl
{
    public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(nameof(IsOpen), typeof(bool), typeof(Flyout),
        new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
            (d, e) => { if (!(bool)e.NewValue) ((Flyout)d).Closed?.Invoke((Flyout)d, new RoutedEventArgs()); }));

    static Flyout() => DefaultStyleKeyProperty.OverrideMetadata(typeof(Flyout), new FrameworkPropertyMetadata(typeof(Flyout)));

    public bool IsOpen { get => (bool)GetValue(IsOpenProperty); set => SetValue(IsOpenProperty, value); }

    public event TypedEventHandler<Flyout, RoutedEventArgs>? Closed;
}

/// <summary>Shows a snackbar's title and message for its timeout.</summary>
public class SnackbarPresenter : Border
{
    private int _shown;

    public SnackbarPresenter()
    {
        Visibility = Visibility.Collapsed;
        Padding = new Thickness(12);
        SetResourceReference(BackgroundProperty, "ApplicationBackgroundBrush");
    }

    /// <summary>
    /// Here each call replaces whatever snackbar is showing at once, and only the latest call's
    /// timeout hides the presenter. WPF-UI's presenter queues snackbars and shows them one after
    /// another.
    /// </summary>
    public async void Show(string title, string message, IconElement? icon, TimeSpan timeout)
    {
        var n = ++_shown;
        var row = new StackPanel { Orientation = Orientation.Horizontal };
        if (icon != null) row.Children.Add(icon);
        row.Children.Add(new StackPanel { Margin = new Thickness(8, 0, 0, 0), Children = { new TextBlock { Text = title, FontWeight = FontWeights.Bold }, new TextBlock { Text = message } } });
        Child = row;
        Visibility = Visibility.Visible;
        await Task.Delay(timeout);
        if (n == _shown) Visibility = Visibility.Collapsed;
    }
}
