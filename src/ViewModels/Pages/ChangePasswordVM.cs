/*
 * Checks a password change typed into three bound fields and sends it to the server.
 * ChangePassword stops at the first failed check with a warning: the old password is empty, the
 * new one is empty, or the confirmation differs. It then calls UpdatePasswordAsync; a null result
 * or a resultCode other than 1 is shown to the user and changes nothing else. On success it
 * deletes the locally saved password and then calls LogoutAsync(true).
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Wpf.Ui;
using Wpf.Ui.Controls;

namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// 修改密码ViewModel
    /// </summary>
    public partial class ChangePasswordVM : ObservableObject
    {
        /// <summary>
        /// Bound to the form; ChangePassword reads it through the generated OldPassword property.
        /// </summary>
        [ObservableProperty]
        public string oldPassword;

        [ObservableProperty]
        public string newPassword;

        /// <summary>
        /// Only compared with NewPassword and never sent to the server.
        /// </summary>
        [ObservableProperty]
        public string confirmedNewPassword;

        private readonly ChangePasswordService _changePasswordService;
        private readonly AccountManagementService _accountManagementService;
        private readonly ShiKuManager _shiKuManager;
        private readonly ISnackbarService _snackbarService;
        private readonly ILogger<ChangePasswordVM> _logger;

        /// <summary>
        /// GetRequiredService throws if a service is not registered, so a missing one makes
        /// construction fail instead of a later command.
        /// </summary>
        public ChangePasswordVM(IServiceProvider provider)
        {
            _changePasswordService = provider.GetRequiredService<ChangePasswordService>();
            _accountManagementService = provider.GetRequiredService<AccountManagementService>();
            _shiKuManager = provider.GetRequiredService<ShiKuManager>();
            _snackbarService = provider.GetRequiredService<ISnackbarService>();
            _logger = provider.GetRequiredService<ILogger<ChangePasswordVM>>();
        }

        /// <summary>
        /// 更改密码
        /// </summary>
        [RelayCommand]
        public async Task ChangePassword()
        {
            try
            {
                // Only null and empty are rejected, so a password made of spaces passes.
                if (string.IsNullOrEmpty(OldPassword))
                {
                    _logger.LogDebug($"ChangePassword|OldPayPwd|{OldPassword}");

                    _snackbarService.Show("注意", "旧密码不能为空",
                            ControlAppearance.Caution,
                            new SymbolIcon(SymbolRegular.ErrorCircle12), TimeSpan.FromSeconds(3));
                    return;
                }
                if (string.IsNullOrEmpty(NewPassword))
                {
                    _logger.LogDebug($"ChangePassword|OldPayPwd|{NewPassword}");

                    _snackbarService.Show("注意", "新密码不能为空",
                            ControlAppearance.Caution,
                            new SymbolIcon(SymbolRegular.ErrorCircle12), TimeSpan.FromSeconds(3));
                    return;
                }
                // NewPassword is known to be non-empty here, so a null or empty confirmation
                // always fails; the comparison is ordinal, so "abc" and "abC" differ.
                if (NewPassword != ConfirmedNewPassword)
                {
                    _logger.LogDebug("ChangePayPwd|NewPayPwd|ConfirmedNewPayPwd|mismatch");

                    _snackbarService.Show("注意", "两次密码不一致",
                            ControlAppearance.Caution,
                            new SymbolIcon(SymbolRegular.ErrorCircle12), TimeSpan.FromSeconds(3));
                    return;
                }

                // Only the old and new passwords are sent; the confirmation stays local.
                var result = await _changePasswordService.UpdatePasswordAsync(new UpdatePasswordModel
                {
                    oldPassword = OldPassword,
                    newPassword = NewPassword
                });

                // No response; the entered fields are kept so the user can retry.
                if (result == null)
                {
                    _logger.LogDebug("_changePasswordService.UpdatePasswordAsync|result|is null");

                    _snackbarService.Show("注意", "响应失败",
                        ControlAppearance.Caution,
                        new SymbolIcon(SymbolRegular.ErrorCircle12), TimeSpan.FromSeconds(3));
                    return;
                }

                // A refusal shows the server's message, and the saved password is left in place.
                if (result.resultCode != 1)
                {
                    _logger.LogDebug($"_changePasswordService.UpdatePasswordAsync|{JsonConvert.SerializeObject(result)}");

                    _snackbarService.Show("注意", result.resultMsg,
                            ControlAppearance.Caution,
                            new SymbolIcon(SymbolRegular.ErrorCircle12), TimeSpan.FromSeconds(3));
                    return;
                }

                _logger.LogDebug($"_changePasswordService.UpdatePasswordAsync|修改成功|{JsonConvert.SerializeObject(result)}");

                // Shown before the deletion and logout run, so the message is visible while they
                // happen.
                _snackbarService.Show("注意", "密码修改成功,请重新登录,程序正在重启",
                        ControlAppearance.Success,
                        new SymbolIcon(SymbolRegular.ErrorCircle12), TimeSpan.FromSeconds(3));
                //清除本地保存的密码
                CredentialManagerHelper.DeletePassword();
                // Runs last, after the saved password is deleted, so an exception here still
                // leaves it removed and falls to the catch below.
                await _accountManagementService.LogoutAsync(true);
            }
            catch (Exception ex)
            {
                // Exceptions, including those from logout, are logged and shown as a failed response.
                _logger.LogError(ex, "Exception:");
                _snackbarService.Show("注意", "响应失败",
                        ControlAppearance.Caution,
                        new SymbolIcon(SymbolRegular.ErrorCircle12), TimeSpan.FromSeconds(3));
            }
        }
    }
}
