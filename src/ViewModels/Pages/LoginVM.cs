/*
 * Backs the login page. Account and Password are prefilled from the credential store, or from a
 * saved account when one is picked. Login checks that both fields are filled, then asks the
 * server. A resultCode of 1 passes the credentials to AccountManagementService.EnterAsync.
 * GoRegister switches the LoginWindow frame to the registration page.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.Entities;
using MiriNo.Properties;
using MiriNo.Repositories;
using MiriNo.Services;
using MiriNo.Views.Pages;
using MiriNo.Views.Windows;

namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// 登录：账号、密码、区号，已保存的账号可选
    /// </summary>
    public partial class LoginVM : ObservableObject
    {
        private readonly LoginService _loginService;
        private readonly AccountManagementService _accountManagementService;
        private readonly IServiceProvider _provider;

        [ObservableProperty]
        private string account;

        [ObservableProperty]
        private string password;

        [ObservableProperty]
        private string areaCode = "86";

        [ObservableProperty]
        private string errorMessage;

        [ObservableProperty]
        private List<AccountInfoEntity> accounts;

        [ObservableProperty]
        private AccountInfoEntity? selectedAccount;

        public LoginVM(IServiceProvider provider)
        {
            _loginService = provider.GetRequiredService<LoginService>();
            _accountManagementService = provider.GetRequiredService<AccountManagementService>();
            _provider = provider;
            // Only saved accounts whose owner matches Settings.Default.CreateBy are offered.
            Accounts = provider.GetRequiredService<IAccountInfoRepo>().GetAccount(Settings.Default.CreateBy);
            // 上次记住的账号与密码
            if (CredentialManagerHelper.LoadPassword() is [var a, var p])
            {
                // Reached only when LoadPassword yields exactly two items. Any other shape leaves
                // both fields empty.
                Account = a;
                Password = p;
            }
        }

        partial void OnSelectedAccountChanged(AccountInfoEntity? value)
        {
            // Clearing the choice keeps whatever is typed.
            if (value == null) return;
            Account = value.Account;
            Password = value.Password;
        }

        /// <summary>
        /// 登录；账号或密码为空时不请求服务器
        /// </summary>
        [RelayCommand]
        private async Task Login()
        {
            // A whitespace-only account counts as empty. A password counts as empty only when it
            // has no characters at all.
            if (string.IsNullOrWhiteSpace(Account) || string.IsNullOrEmpty(Password))
            {
                ErrorMessage = "账号和密码不能为空";
                return;
            }
            var result = await _loginService.RequestLogin(new RequestLoginCodeModel { account = Account, password = Password, areaCode = AreaCode });
            // A null reply or any code other than 1 is a failure. The server's message is shown
            // when there is one.
            if (result?.resultCode != 1)
            {
                ErrorMessage = result?.resultMsg ?? "响应失败";
                return;
            }
            // The old error is cleared before the account is entered.
            ErrorMessage = string.Empty;
            await _accountManagementService.EnterAsync(Account, Password);
        }

        /// <summary>
        /// 去注册
        /// </summary>
        [RelayCommand]
        private void GoRegister() => _provider.GetRequiredService<LoginWindow>().RootFrame.Navigate(_provider.GetRequiredService<RegisterPage>());
    }
}
