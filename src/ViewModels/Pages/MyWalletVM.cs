/*
 * Backs the wallet page: on navigation it requests the wallet balance through MyWalletService and
 * stores the returned balance string. ChangePayPwd checks the old, new and confirmation payment
 * passwords, sends them converted by SkSSLUtils.CiphertextPayPwd, and reports each outcome through
 * a snackbar toast and a debug log. The three password properties are shared with the view and are
 * cleared only after a successful change.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriNo.Helpers.secure;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using Wpf.Ui;
using Wpf.Ui.Controls;

namespace MiriNo.ViewModels.Pages;

public partial class MyWalletVM : ObservableObject, INavigationAware
{
    private readonly MyWalletService _myWalletService;
    private readonly ISnackbarService _snackbarService;
    private readonly ILogger<MyWalletVM> _logger;
    #region Observable Properties
    [ObservableProperty]
    public string oldPayPwd = string.Empty;
    [ObservableProperty]
    public string newPayPwd;
    [ObservableProperty]
    public string confirmedNewPayPwd;
    /// <summary>
    /// 钱包余额
    /// </summary>
    [ObservableProperty]
    string balance;
    #endregion

    /// <summary>
    /// All three services come from the provider; GetRequiredService throws if any of them is not
    /// registered, so construction fails rather than leaving a null field.
    /// </summary>
    public MyWalletVM(IServiceProvider provider)
    {
        _myWalletService = provider.GetRequiredService<MyWalletService>();
        _snackbarService = provider.GetRequiredService<ISnackbarService>();
        _logger = provider.GetRequiredService<ILogger<MyWalletVM>>();
    }

    /// <summary>
    /// The task is discarded, so navigation does not wait; Balance changes whenever the request
    /// finishes, and becomes null if the response or its data is null.
    /// </summary>
    public void OnNavigatedTo() => _ = LoadBalance();

    public void OnNavigatedFrom() { }

    #region Relay Commands
    /// <summary>
    /// 读取钱包余额（每次打开页面时与点刷新时）
    /// </summary>
    [RelayCommand]
    async Task LoadBalance() => Balance = (await _myWalletService.RequestWalletBalance(new ApiRequest()))?.data?.balance;

    [RelayCommand]
    public async Task ChangePayPwd()
    {
        try
        {
            // The old password is optional: an empty or null value skips this check and is still
            // sent, converted, in the request.
            if (!string.IsNullOrEmpty(OldPayPwd))
            {
                // Requires exactly six digits, e.g. "12345" fails on length and "12a456" fails on
                // the digit test.
                if (!OldPayPwd.All(char.IsDigit) || OldPayPwd.Length != 6)
                {
                    _logger.LogDebug("ChangePayPwd|OldPayPwd|invalid");
                    _snackbarService.Show("注意", "旧密码必须6位数字", ControlAppearance.Caution, new SymbolIcon(SymbolRegular.ErrorCircle24), TimeSpan.FromSeconds(3));
                    return;
                }
            }
            // Unlike the old password, the new one is mandatory; null or empty fails here before
            // the digit and length checks run.
            if (string.IsNullOrEmpty(NewPayPwd) || !NewPayPwd.All(char.IsDigit) || NewPayPwd.Length != 6)
            {
                _logger.LogDebug("ChangePayPwd|NewPayPwd|invalid");
                _snackbarService.Show("注意", "新密码必须6位数字", ControlAppearance.Caution, new SymbolIcon(SymbolRegular.ErrorCircle24), TimeSpan.FromSeconds(3));
                return;
            }
            // Ordinal string comparison, so a null or untouched confirmation never matches a valid
            // new password.
            if (NewPayPwd != ConfirmedNewPayPwd)
            {
                _logger.LogDebug("ChangePayPwd|NewPayPwd|ConfirmedNewPayPwd|mismatch");
                _snackbarService.Show("注意", "两次密码不一致", ControlAppearance.Caution, new SymbolIcon(SymbolRegular.ErrorCircle24), TimeSpan.FromSeconds(3));
                return;
            }
            var response = await _myWalletService.RequestUpdatePayPwd(new RequestUpdatePayPwdModel
            {
                oldPayPassword = SkSSLUtils.CiphertextPayPwd(OldPayPwd),
                payPassword = SkSSLUtils.CiphertextPayPwd(NewPayPwd),
            });
            if (response == null)
            {
                _logger.LogDebug($"ChangePayPwd|is null");
                _snackbarService.Show("注意", "响应失败", ControlAppearance.Caution, new SymbolIcon(SymbolRegular.ErrorCircle24), TimeSpan.FromSeconds(3));
                return;
            }
            // Only resultCode 1 counts as success; any other code shows the server's resultMsg as
            // the toast text.
            if (response.resultCode != 1)
            {
                _logger.LogDebug($"ChangePayPwd|{JsonConvert.SerializeObject(response)}");
                _snackbarService.Show("注意", response.resultMsg, ControlAppearance.Caution, new SymbolIcon(SymbolRegular.ErrorCircle24), TimeSpan.FromSeconds(3));
                return;
            }
            _logger.LogDebug($"ChangePayPwd|修改成功|{JsonConvert.SerializeObject(response)}");
            _snackbarService.Show("注意", "修改成功", ControlAppearance.Success, new SymbolIcon(SymbolRegular.ErrorCircle24), TimeSpan.FromSeconds(3));
            // Clearing all three fields only after success keeps the user's input when any check
            // or request fails.
            OldPayPwd = string.Empty;
            NewPayPwd = string.Empty;
            ConfirmedNewPayPwd = string.Empty;
        }
        catch (Exception ex)
        {
            // Any exception from the checks, the conversion or the request ends here and shows the
            // same message as a null response.
            _logger.LogError(ex, "Exception:");
            _snackbarService.Show("注意", "响应失败", ControlAppearance.Caution, new SymbolIcon(SymbolRegular.ErrorCircle24), TimeSpan.FromSeconds(3));
        }
    }

    #endregion
}
