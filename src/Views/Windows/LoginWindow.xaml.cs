/*
 * Login window whose frame shows the login page first. Closing it ends the application unless the
 * main window is visible.
 */
using MiriNo.Views.Pages;

namespace MiriNo.Views.Windows;

/// <summary>
/// 登录窗口：在 RootFrame 中切换登录、注册与注册资料页
/// </summary>
public partial class LoginWindow : Window
{
    public LoginWindow(IServiceProvider provider)
    {
        InitializeComponent();
        RootFrame.Navigate(provider.GetRequiredService<LoginPage>());
    }

    /// <summary>
    /// 未登录就关闭时退出程序；登录成功后主窗口已显示则保留
    /// </summary>
    private void Window_Closed(object sender, EventArgs e)
    {
        // True both when no MainWindow is set and when one exists but is hidden.
        if (Application.Current.MainWindow is not MainWindow { IsVisible: true })
            Application.Current.Shutdown();
    }
}
