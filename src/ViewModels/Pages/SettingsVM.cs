using CommunityToolkit.Mvvm.ComponentModel;

namespace MiriNo.ViewModels.Pages;

/// <summary>
/// 设置页ViewModel（导航由页面自身的 SettingsNavigation 完成）
/// </summary>
public class SettingsVM : ObservableObject
{
}
