/*
 * Starts and ends a logged-in session. EnterAsync needs Applicate.MyAccount to be set by a prior
 * login or register: it copies the token, saves the account locally and through
 * CredentialManagerHelper, creates NewFriendsVM, awaits the IM connection, then swaps the login
 * window for the main window. LogoutAsync undoes this in reverse order: server logout, disconnect,
 * then clearing the account and token, with an optional process restart. Windows and repositories
 * are resolved from the provider at call time.
 */
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Repositories;
using MiriNo.ViewModels.Pages;
using MiriNo.Views.Windows;
using System.Diagnostics;

namespace MiriNo.Services
{
    /// <summary>
    /// 账号管理：退出登录
    /// </summary>
    public class AccountManagementService
    {
        private readonly IHttpClientFactory _httpClientFactory;
        private readonly ShiKuManager _shiKuManager;
        private readonly IServiceProvider _provider;

        /// <summary>
        /// ShiKuManager and the HTTP factory are resolved once here and shared by both flows.
        /// </summary>
        public AccountManagementService(IServiceProvider provider)
        {
            _httpClientFactory = provider.GetRequiredService<IHttpClientFactory>();
            _shiKuManager = provider.GetRequiredService<ShiKuManager>();
            _provider = provider;
        }

        /// <summary>
        /// 通知服务器退出登录（令牌作废）
        /// </summary>
        public Task<ApiResponse?> RequestLogout(ApiRequest model) => _httpClientFactory.GetApiAsync<ApiResponse>("user/logout", model);

        /// <summary>
        /// 登录或注册成功后进入程序：保存账号、记住密码、连接消息服务器、打开主窗口并隐藏登录窗口
        /// </summary>
        public async Task EnterAsync(string account, string password)
        {
            // MyAccount must be non-null here, or this line throws.
            Applicate.Access_Token = Applicate.MyAccount.access_token;
            // The Google QR URL and key are saved as empty strings.
            _provider.GetRequiredService<IAccountInfoRepo>().InsertRange(Applicate.MyAccount, account, password, string.Empty, string.Empty);
            CredentialManagerHelper.SavePassword(account, password);
            // “新的朋友”先建好，连上时推来的好友通知才有人接收
            _provider.GetRequiredService<NewFriendsVM>();
            // The main window opens only after the connection attempt completes.
            await _shiKuManager.ConnectAsync();
            var main = _provider.GetRequiredService<MainWindow>();
            Application.Current.MainWindow = main;
            main.Show();
            // The login window is hidden, not closed.
            _provider.GetRequiredService<LoginWindow>().Hide();
        }

        /// <summary>
        /// 退出登录：断开消息连接，清除登录状态，restart 时重启程序回到登录窗口
        /// </summary>
        public async Task LogoutAsync(bool restart)
        {
            // Steps run strictly in order: server logout, disconnect, then clearing local state.
            await RequestLogout(new ApiRequest());
            await _shiKuManager.DisconnectAsync();
            Applicate.MyAccount = null;
            Applicate.Access_Token = null;
            if (restart)
            {
                // Starts a new copy of this executable, then shuts down the current one; without
                // restart the app keeps running with no account.
                Process.Start(Environment.ProcessPath!);
                Application.Current.Shutdown();
            }
        }
    }
}
