using CommunityToolkit.Mvvm.ComponentModel;

namespace MiriNo.ViewModels.Pages;

/// <summary>
/// 关于我们ViewModel
/// </summary>
public class AboutUsVM : ObservableObject
{
    /// <summary>程序名称</summary>
    public string AppName { get; } = typeof(AboutUsVM).Assembly.GetName().Name;

    /// <summary>版本号</summary>
    public string Version { get; } = $"{typeof(AboutUsVM).Assembly.GetName().Version}";
}
