/*
 * Loads the user's blacklist from the server into a bindable list of Friend objects and lets the
 * UI lift a block. The constructor resolves its services from the provider and starts
 * InitializeAsync without awaiting it, so the list is replaced later, once the download has been
 * mapped; avatars are then filled in entry by entry. UnBanUser asks the server to lift the block,
 * and only when resultCode is 1 does it send a cancel-block message through ShiKuManager, drop the
 * friend from BlackList and broadcast BecomeFriend so that other views can add the friend back.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.Entities;
using MiriNo.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System.Collections.ObjectModel;
using Wpf.Ui;
using Wpf.Ui.Controls;
using ApiResponse = MiriNo.Models.APIs.ResponseModels.ApiResponse;

namespace MiriNo.ViewModels.Pages
{
    /// <summary>
    /// 黑名单VM 
    /// </summary>
    public partial class BlackListVM : ObservableObject
    {
        private readonly BlackListService _blackListService;
        private readonly AvatarService _avatarService;
        private readonly ShiKuManager _shiKuManager;
        private readonly IMapper _mapper;
        private readonly ISnackbarService _snackbarService;
        private readonly ILogger<BlackListVM> _logger;

        [ObservableProperty]
        private Friend _selectedItem;

        /// <summary>
        /// Starts empty so bindings have a list before the download ends; InitializeAsync assigns a
        /// new collection rather than filling this one, which raises the property change.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<Friend> _blackList = new();

        public BlackListVM(IServiceProvider provider)
        {
            _blackListService = provider.GetRequiredService<BlackListService>();
            _avatarService = provider.GetRequiredService<AvatarService>();
            _shiKuManager = provider.GetRequiredService<ShiKuManager>();
            _mapper = provider.GetRequiredService<IMapper>();
            _snackbarService = provider.GetRequiredService<ISnackbarService>();
            _logger = provider.GetRequiredService<ILogger<BlackListVM>>();
            // Not awaited, so the constructor returns at once; any failure is caught and logged
            // inside InitializeAsync.
            InitializeAsync();
        }

        /// <summary>
        /// 解除黑名单
        /// </summary>
        [RelayCommand]
        private async Task UnBanUser(Friend friend)
        {
            try
            {
                //移出黑名单
                var result = await _blackListService.RequestUnBanFriend(new RequestUnBanFriendModel
                {
                    toUserId = friend.UserId
                });

                // With no response the friend stays in the list and no message is sent.
                if (result == null)
                {
                    _snackbarService.Show("注意", "响应失败",
                        ControlAppearance.Caution,
                        new SymbolIcon(SymbolRegular.ErrorCircle12), TimeSpan.FromSeconds(3));
                    return;
                }

                // Any code other than 1 counts as a refusal and shows the server's own message.
                if (result.resultCode != 1)
                {
                    _snackbarService.Show("注意", result.resultMsg,
                        ControlAppearance.Caution,
                        new SymbolIcon(SymbolRegular.ErrorCircle12), TimeSpan.FromSeconds(3));
                    return;
                }
                // ShiKuManager takes an entity, so the UI model is mapped first.
                var friendEntity = _mapper.Map<FriendEntity>(friend);
                _shiKuManager.SendCancelBlockFriendMsg(friendEntity);
                // Removing from the bound collection updates the visible list at once.
                BlackList.Remove(friend);
                // 重新成为好友：好友列表与群发列表加回该好友
                WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, Friend>(MessengerTypeEnum.BecomeFriend, friend));

                _snackbarService.Show("提示", "移出黑名單成功",
                    ControlAppearance.Success,
                    new SymbolIcon(SymbolRegular.ErrorCircle12), TimeSpan.FromSeconds(3));
            }
            catch (Exception ex)
            {
                // The user sees nothing here; if the failure comes before Remove, the friend stays
                // listed.
                _logger.LogError(ex, "Exception:");
            }
        }

        /// <summary>
        /// 异步初始化方法
        /// </summary>
        private async Task InitializeAsync()
        {
            try
            {
                var result = await _blackListService.RequestDownloadBlackList(new RequestDownloadBlackListModel());

                // A missing or refused download leaves BlackList empty and shows the user nothing.
                if (result == null)
                {
                    return;
                }

                if (result.resultCode != 1)
                {
                    return;
                }

                BlackList = _mapper.Map<ObservableCollection<Friend>>(result.data);

                foreach (var friend in BlackList)
                {
                    // Each load is awaited before the next, and the list is already bound, so
                    // entries show first and their avatars appear one by one.
                    friend.Avatar = await _avatarService.LoadAvatarAsync(friend, 72 * 60, false, true);
                }

            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Exception:");
            }
        }
    }
}
