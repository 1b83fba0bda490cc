/*
 * Backs the account-management page. It lists the accounts saved for the signed-in user and offers
 * switching accounts and logging out; both actions end in a logout with restart through
 * AccountManagementService.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriNo.Helpers;
using MiriNo.Models.Entities;
using MiriNo.Repositories;
using MiriNo.Services;

namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// 账号管理：已保存的账号、切换账号、退出登录
    /// </summary>
    public partial class AccountManagementVM(IServiceProvider provider) : ObservableObject
    {
        private readonly AccountManagementService _accountManagementService = provider.GetRequiredService<AccountManagementService>();

        /// <summary>
        /// The list is loaded once, when the view model is constructed, so accounts saved later
        /// appear only in a new instance.
        /// </summary>
        [ObservableProperty]
        private List<AccountInfoEntity> accounts = provider.GetRequiredService<IAccountInfoRepo>().GetAccount(Applicate.MyAccount.userId);

        /// <summary>
        /// 切换账号：记下所选账号，退出并重启，登录页即填好该账号
        /// </summary>
        [RelayCommand]
        private async Task SwitchAccount(AccountInfoEntity account)
        {
            // The credentials must be saved before LogoutAsync, because after the restart the
            // login page reads them back.
            CredentialManagerHelper.SavePassword(account.Account, account.Password);
            await _accountManagementService.LogoutAsync(true);
        }

        /// <summary>
        /// 退出登录，重启回到登录窗口（各页面状态随之清空）
        /// </summary>
        [RelayCommand]
        private Task Logout() => _accountManagementService.LogoutAsync(true);
    }
}
