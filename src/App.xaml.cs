/*
 * Builds the dependency-injection host when the type initializes. On startup it loads the server
 * configuration and opens the login window, or shuts down if loading fails. Services come from a
 * scan of this assembly's view, view-model, service and repository namespaces, plus a few explicit
 * registrations, and GetService resolves from the same host. The host starts before any window is
 * resolved, and it is stopped and disposed on exit.
 */
using AutoMapper;
using Microsoft.Extensions.Hosting;
using MiriNo.Helpers;
using MiriNo.Properties;
using MiriNo.Services;
using MiriNo.Views.Pages;
using MiriNo.Views.Windows;
using MiriNo.ViewModels.Pages;
using Wpf.Ui;

namespace MiriNo;

/// <summary>
/// 程序入口：建立依赖注入主机，读取服务器配置，打开登录窗口
/// </summary>
public partial class App : Application
{
    /// <summary>
    /// 每次取用都新建的类型（IDisposable 的页面与视图模型，以及每个聊天框各自一份的页面）
    /// </summary>
    static readonly Type[] _transient = [typeof(ChatBoxPage), typeof(GifSelectionPage), typeof(GifSelectionVM), typeof(EmojiSelectionPage), typeof(EmojiSelectionVM)];

    static readonly string[] _namespaces = ["MiriNo.Views.Pages", "MiriNo.Views.Windows", "MiriNo.ViewModels.Pages", "MiriNo.Services", "MiriNo.Repositories"];

    static readonly IHost _host = Host.CreateDefaultBuilder().ConfigureServices(services =>
    {
        // Only concrete, top-level, non-generic classes with a public constructor in the listed
        // namespaces qualify.
        foreach (var t in typeof(App).Assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.IsNested && !t.IsGenericType && _namespaces.Contains(t.Namespace) && t.GetConstructors().Length > 0))
        {
            var service = t.GetInterface("I" + t.Name) ?? t;
            // Listed types and disposables are transient, so each resolve builds a new instance.
            // All other types are singletons shared by every caller.
            if (_transient.Contains(t) || typeof(IDisposable).IsAssignableFrom(t))
                services.AddTransient(service, t);
            else
                services.AddSingleton(service, t);
        }
        // It lives outside the scanned namespaces, so it is registered here.
        services.AddSingleton<ShiKuManager>();
        services.AddSingleton<ISnackbarService, SnackbarService>();
        services.AddSingleton<IContentDialogService, ContentDialogService>();
        services.AddSingleton<INavigationService, NavigationService>();
        services.AddAutoMapper(cfg => cfg.AddProfile<MappingProfile>());
        services.AddMemoryCache();
        // Named client that ApiClient creates for each API request.
        services.AddHttpClient("RetryClient");
    }).Build();

    /// <summary>
    /// 从容器取服务，未注册时返回 null
    /// </summary>
    public static T? GetService<T>() where T : class => _host.Services.GetService(typeof(T)) as T;

    protected override async void OnStartup(StartupEventArgs e)
    {
        // 页面（包括 Frame 中的）文字随主题的文字画刷
        EventManager.RegisterClassHandler(typeof(Page), FrameworkElement.LoadedEvent, new RoutedEventHandler((s, _) => ((Page)s).SetResourceReference(Page.ForegroundProperty, "TextFillColorPrimaryBrush")));
        await _host.StartAsync();
        var config = await ConfigService.LoadAsync(Settings.Default.ServerUrl);
        if (!config.IsSuccess)
        {
            // 没有服务器配置什么都做不了：提示原因后退出
            MessageBox.Show(config.ErrorMessage, "MiriNo");
            Shutdown();
            return;
        }
        // 保存的账号以本机为归属，登录页与账号管理才列得出本机登录过的各账号
        if (string.IsNullOrEmpty(Settings.Default.CreateBy)) Settings.Default.CreateBy = Applicate.DEVICE_ID;
        GetService<LoginWindow>()!.Show();
    }

    protected override async void OnExit(ExitEventArgs e)
    {
        await _host.StopAsync();
        _host.Dispose();
    }
}
