/*
 * Loads the notification page's auto-reply and online-greeting settings from NotificationService
 * into bindable properties. The constructor starts one RequestAutoReplyContent call per
 * AutoReplyEnum value, plus one greeting request, without awaiting any of them. They therefore run
 * concurrently and fill the properties in whatever order their responses arrive. The greeting
 * request caches its data under "GreetingResult", and the online-notification branch removes that
 * same entry, so the request that finishes later decides whether the entry survives.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Models.Entities;
using MiriNo.Services;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;
using System.Windows;
using Wpf.Ui;
using Wpf.Ui.Controls;

namespace MiriNo.ViewModels.Pages
{
    public partial class NotificationVM : ObservableObject
    {
        /// <summary>
        /// Fields are resolved with GetService through a null-conditional call, so a null provider
        /// or an unregistered service leaves the field null instead of throwing here.
        /// </summary>
        private readonly NotificationService _notificationService;
        private readonly IMemoryCache _memoryCache;
        private readonly ISnackbarService _snackbarService;
        private readonly ILogger<NotificationVM> _logger;

        public NotificationVM(IServiceProvider provider)
        {
            _notificationService = provider?.GetService<NotificationService>();
            _memoryCache = provider?.GetService<IMemoryCache>();
            _snackbarService = provider?.GetService<ISnackbarService>();
            _logger = provider?.GetService<ILogger<NotificationVM>>();
            // 页面打开时读取各项自动回复与问候
            foreach (var type in Enum.GetValues<AutoReplyEnum>()) _ = RequestAutoReplyContent(type);
            _ = RequestGreetingAutoReplyMessage();
        }

        /// <summary>自动回复开关</summary>
        [ObservableProperty]
        private bool isAddedFriendAutoReply;

        /// <summary>自动回复内容</summary>
        [ObservableProperty]
        private string addedFriendAutoReplyContent;

        /// <summary>上线通知开关</summary>
        [ObservableProperty]
        private bool isOnlineNotification;

        /// <summary>自动问候开关</summary>
        [ObservableProperty]
        private bool isGreetingAutoReply;

        /// <summary>自动问候内容</summary>
        [ObservableProperty]
        private string greetingAutoReplyContent;

        /// <summary>自动问候开关是否可用</summary>
        [ObservableProperty]
        private bool isGreetingAutoReplyEnabled;

        public async Task<RequestGetAutoReplyMessageResult> RequestGreetingAutoReplyMessage()
        {
            try
            {
                // The type is sent as the string "6", formatted the same way
                // RequestAutoReplyContent formats enum values.
                var result = await _notificationService.RequestGetAutoReplyMessage(new RequestGetAutoReplyMessageModel() { type = $"{6}" });
                if (result == null)
                {
                    _logger.LogDebug($"_notificationService.RequestGetAutoReplyMessage|is null");
                    return null;
                }
                if (result.resultCode != 1)
                {
                    _logger.LogDebug($"_notificationService.RequestGetAutoReplyMessage|{JsonConvert.SerializeObject(result)}");
                    return null;
                }
                // Only resultCode 1 gets here; the data is cached for one hour and returned, while
                // a null response or any other code is logged and yields null.
                _memoryCache.Set("GreetingResult", result.data, TimeSpan.FromHours(1));
                return result.data;
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Other enum values are still requested, but the default branch ignores their results.
        /// </summary>
        private async Task RequestAutoReplyContent(AutoReplyEnum type)
        {
            try
            {
                var result = await _notificationService.RequestGetAutoReplyMessage(new RequestGetAutoReplyMessageModel() { type = $"{(int)type}" });
                if (result == null)
                {
                    _logger.LogDebug($"_notificationService.RequestGetAutoReplyMessage|is null");
                    return;
                }
                if (result.resultCode != 1)
                {
                    _logger.LogDebug($"_notificationService.RequestGetAutoReplyMessage|{JsonConvert.SerializeObject(result)}");
                    return;
                }
                switch (type)
                {
                    //添加好友自动回复
                    case AutoReplyEnum.AddedFriend:
                        // The switch is on only for status 1; null data turns it off and gives
                        // empty content.
                        IsAddedFriendAutoReply = result.data?.status == 1;
                        AddedFriendAutoReplyContent = result.data?.message ?? string.Empty;
                        break;
                    //上线通知
                    case AutoReplyEnum.OnlineNotification:
                        // Status 0 gives notification on with greeting off, 1 turns both on, and 2
                        // turns both off and disables the greeting switch. Any other status, or
                        // null data, leaves all three switches unchanged while the message below
                        // is still copied.
                        if (result.data?.status == 0)
                        {
                            IsOnlineNotification = true;//开关
                            IsGreetingAutoReply = false;//问候开关
                            IsGreetingAutoReplyEnabled = true;//问候开关可用
                        }
                        if (result.data?.status == 1)
                        {
                            IsOnlineNotification = true;
                            IsGreetingAutoReply = true;
                            IsGreetingAutoReplyEnabled = true;
                        }
                        if (result.data?.status == 2)
                        {
                            IsOnlineNotification = false;
                            IsGreetingAutoReply = false;
                            IsGreetingAutoReplyEnabled = false;
                        }
                        GreetingAutoReplyContent = result.data?.message ?? string.Empty;
                        // If this runs after RequestGreetingAutoReplyMessage has completed, the
                        // greeting data it cached is gone until it is requested again.
                        _memoryCache.Remove("GreetingResult");
                        break;
                    default: break;
                }
                return;
            }
            catch (Exception)
            {
                throw;
            }
        }


    }
}
