/*
 * Binds a dark-theme switch to the application theme: the switch reads the current theme at
 * construction and applies the new theme each time it changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using Wpf.Ui.Appearance;

namespace MiriNo.ViewModels.Pages;

/// <summary>
/// 外观ViewModel
/// </summary>
public partial class AppearanceVM : ObservableObject
{
    /// <summary>深色主题</summary>
    [ObservableProperty]
    private bool isDarkTheme = ApplicationThemeManager.GetAppTheme() == ApplicationTheme.Dark;

    /// <summary>
    /// Generated property hook; false applies the light theme.
    /// </summary>
    partial void OnIsDarkThemeChanged(bool value) => ApplicationThemeManager.Apply(value ? ApplicationTheme.Dark : ApplicationTheme.Light);
}
