/*
 * Shows the user's privacy settings and submits each change back to PrivacySettingService one
 * field at a time. InitializeAsync loads every setting and only then sets _loaded. Each generated
 * On...Changed hook goes through Send, which does nothing until _loaded is true, so the values
 * assigned while loading are not posted back. ShowAddWays turns the comma-separated FriendFromList
 * into the five AddWays flags for a dialog, then rebuilds the string on confirmation, which
 * submits through the same hook.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Models.Entities;
using MiriNo.Services;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using MiriNo.Views.Controls;
using Wpf.Ui;
using Wpf.Ui.Controls;

namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// 隐私设置ViewModel：打开时读取设置，每项改动单独提交
    /// </summary>
    public partial class PrivacySettingVM : ObservableObject
    {
        private readonly PrivacySettingService _privacySettingService;
        private readonly IContentDialogService _contentDialogService;
        private readonly ISnackbarService _snackbarService;
        private readonly ILogger<PrivacySettingVM> _logger;
        /// <summary>设置读取完成前的赋值不提交</summary>
        private bool _loaded;

        [ObservableProperty]
        private bool friendsVerify;

        [ObservableProperty]
        private bool isEncrypt;

        [ObservableProperty]
        private bool isTyping;

        [ObservableProperty]
        private bool multipleDevices;

        [ObservableProperty]
        private bool phoneSearch;

        [ObservableProperty]
        private bool nameSearch;

        /// <summary>客服模式</summary>
        [ObservableProperty]
        private bool isCustomerSupportMode;

        /// <summary>允许的添加方式，逗号分隔的 1..5</summary>
        [ObservableProperty]
        private string friendFromList;

        [ObservableProperty]
        private string chatSyncTimeLen;

        /// <summary>添加方式对话框里的勾选（依次为添加方式 1..5）</summary>
        public bool[] AddWays { get; } = new bool[5];

        /// <summary>
        /// GetRequiredService throws for an unregistered service, so a missing dependency fails
        /// construction.
        /// </summary>
        public PrivacySettingVM(IServiceProvider provider)
        {
            _privacySettingService = provider.GetRequiredService<PrivacySettingService>();
            _contentDialogService = provider.GetRequiredService<IContentDialogService>();
            _snackbarService = provider.GetRequiredService<ISnackbarService>();
            _logger = provider.GetRequiredService<ILogger<PrivacySettingVM>>();
            // Not awaited: properties fill in when the request completes, and failures are logged
            // inside InitializeAsync.
            InitializeAsync();
        }

        /// <summary>
        /// 读取设置
        /// </summary>
        private async Task InitializeAsync()
        {
            try
            {
                var result = await _privacySettingService.RequestUserSettings(new RequestUserSettingsModel { userId = Applicate.MyAccount.userId });
                // Returning here leaves _loaded false, so no later edit on this page is submitted
                // either.
                if (!_snackbarService.IsOk(result)) return;
                var s = result.data;
                // A flag is on only when its value equals 1.
                FriendsVerify = s.friendsVerify == 1;
                IsEncrypt = s.isEncrypt == 1;
                IsTyping = s.isTyping == 1;
                MultipleDevices = s.multipleDevices == 1;
                PhoneSearch = s.phoneSearch == 1;
                NameSearch = s.nameSearch == 1;
                IsCustomerSupportMode = s.openService == 1;
                FriendFromList = s.friendFromList;
                ChatSyncTimeLen = $"{s.chatSyncTimeLen}";
                // Set last so that the change hooks fired by the assignments above are all skipped
                // by Send.
                _loaded = true;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception:");
            }
        }

        /// <summary>
        /// Each request carries only the changed field; the customer-support flag goes to its own
        /// endpoint.
        /// </summary>
        partial void OnFriendsVerifyChanged(bool value) => Send(() => _privacySettingService.UpdateUserSettings(new() { friendsVerify = value }));
        partial void OnIsEncryptChanged(bool value) => Send(() => _privacySettingService.UpdateUserSettings(new() { isEncrypt = value }));
        partial void OnIsTypingChanged(bool value) => Send(() => _privacySettingService.UpdateUserSettings(new() { isTyping = value }));
        partial void OnMultipleDevicesChanged(bool value) => Send(() => _privacySettingService.UpdateUserSettings(new() { multipleDevices = value }));
        partial void OnPhoneSearchChanged(bool value) => Send(() => _privacySettingService.UpdateUserSettings(new() { phoneSearch = value }));
        partial void OnNameSearchChanged(bool value) => Send(() => _privacySettingService.UpdateUserSettings(new() { nameSearch = value }));
        partial void OnFriendFromListChanged(string value) => Send(() => _privacySettingService.UpdateUserSettings(new() { FriendFromList = value }));
        partial void OnChatSyncTimeLenChanged(string value) => Send(() => _privacySettingService.UpdateUserSettings(new() { chatSyncTimeLen = value }));
        partial void OnIsCustomerSupportModeChanged(bool value) => Send(() => _privacySettingService.UpdateCustomerSupportMode(new() { IsCustomerSupportMode = value }));

        /// <summary>
        /// 提交一项改动，失败时提示
        /// </summary>
        private async void Send(Func<Task<ApiResponse?>> update)
        {
            if (!_loaded) return;
            try
            {
                _snackbarService.IsOk(await update());
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception:");
            }
        }

        /// <summary>
        /// 编辑添加方式
        /// </summary>
        [RelayCommand]
        private async Task ShowAddWays()
        {
            // A null list becomes "", which splits into one empty entry and leaves all five flags
            // unchecked.
            var ways = (FriendFromList ?? "").Split(',');
            // Flag i is set when the exact string i+1 is an entry. For example, "1,3" gives true,
            // false, true, false, false, and an entry such as " 3" does not match.
            for (var i = 0; i < AddWays.Length; i++) AddWays[i] = ways.Contains($"{i + 1}");
            var dialog = new AddWaysContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this };
            // Only Primary writes back. For example, flags true, false, true, false, false give
            // "1,3", and none checked gives "". The generated setter fires the hook, and so a
            // submit, only when the string differs.
            if (await dialog.ShowAsync() == ContentDialogResult.Primary)
                FriendFromList = string.Join(",", Enumerable.Range(1, AddWays.Length).Where(i => AddWays[i - 1]));
        }
    }
}
