/*
 * Exposes three settings commands, generated from these methods by [RelayCommand], that delegate
 * to GeneralSettingService and log any exception instead of letting it propagate. Clearing friends
 * also relaunches the current executable and shuts this application down.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriNo.Models;
using MiriNo.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Diagnostics;
using Wpf.Ui.Appearance;

namespace MiriNo.ViewModels.Pages;

public partial class GeneralSettingVM(IServiceProvider provider) : ObservableObject
{
    /// <summary>
    /// Both dependencies are resolved from the provider when the view model is constructed, so a
    /// missing registration throws at construction.
    /// </summary>
    private readonly GeneralSettingService _generalSettingService = provider.GetRequiredService<GeneralSettingService>();
    private readonly ILogger<GeneralSettingVM> _logger = provider.GetRequiredService<ILogger<GeneralSettingVM>>();

    /// <summary>
    /// 清空好友列表
    /// </summary>
    [RelayCommand]
    public void ClearFriend()
    {
        // An exception from the service, the launch or the shutdown is logged, and the steps after
        // the failing one do not run. For example, if the launch throws, this instance is not shut
        // down.
        try
        {
            var returnValue = _generalSettingService.ClearFriend();

            _logger.LogDebug($"_generalSettingService.ClearFriend|{returnValue}");

            // 尝试使用 Environment.ProcessPath 获取当前可执行文件路径
            var exePath = Environment.ProcessPath ?? string.Empty;

            if (exePath != null)
            {
                // 使用该路径启动新的实例
                Process.Start(exePath);
            }

            // 关闭当前实例
            System.Windows.Application.Current.Shutdown();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Exception:");
        }
    }

    /// <summary>
    /// 清空下载文件
    /// </summary>
    [RelayCommand]
    public void ClearDownloadFile()
    {
        try
        {
            _generalSettingService.ClearDownloadFile();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Exception:");
        }
    }

    /// <summary>
    /// 清空聊天记录
    /// </summary>
    [RelayCommand]
    public async Task ClearChatRecord()
    {
        try
        {
            _generalSettingService.ClearChatRecord();
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Exception:");
        }
    }
}
