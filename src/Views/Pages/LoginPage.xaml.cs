/*
 * Code-behind for the login page. It gets LoginVM from the service provider as the data context,
 * and once the page has loaded it moves focus to the account box.
 */
using MiriNo.ViewModels.Pages;
using Microsoft.Extensions.DependencyInjection;
using System.Windows;

namespace MiriNo.Views.Pages;
/// <summary>
/// LoginPage.xaml 的交互逻辑
/// </summary>
public partial class LoginPage : System.Windows.Controls.Page
{
    public LoginPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<LoginVM>();
        InitializeComponent();

        InitializeAsync();
    }

    /// <summary>
    /// 异步初始化页面
    /// </summary>
    private async Task InitializeAsync()
    {
        await Task.CompletedTask;
    }
    /// <summary>
    /// 页面加载后
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Page_Loaded(object sender, RoutedEventArgs e)
    {
        // Focus is set in Loaded because the box must be in the visual tree before it can take
        // focus.
        this.AccountTb.Focus();
    }
}
