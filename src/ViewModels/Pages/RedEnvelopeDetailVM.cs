/*
 * Shows a red envelope's details when a RedEnvelopeDetail message carrying its id arrives, then
 * tries to open it and reports the receipt. The constructor registers the handler with
 * WeakReferenceMessenger, and Dispose unregisters it. The handler fills RedEnvelopeDetail from the
 * mapped response and adds avatars and display text. It then sets HasRedEnvelopeReceived from the
 * detail and open results.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.Entities;
using MiriNo.Services;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using System.Threading.Tasks;
using Wpf.Ui;

namespace MiriNo.ViewModels.Pages
{
    public partial class RedEnvelopeDetailVM : ObservableObject, IDisposable
    {
        private readonly RedEnvelopeDetailService _redEnvelopeDetailService;
        private readonly AvatarService _avatarService;
        private readonly ShiKuManager _shiKuManager;
        private readonly IMapper _mapper;
        private readonly ILogger<RedEnvelopeDetailVM> _logger;
        public RedEnvelopeDetailVM(IServiceProvider provider)
        {
            _redEnvelopeDetailService = provider.GetRequiredService<RedEnvelopeDetailService>();
            _avatarService = provider.GetRequiredService<AvatarService>();
            _shiKuManager = provider.GetRequiredService<ShiKuManager>();
            _mapper = provider.GetRequiredService<IMapper>();
            _logger = provider.GetRequiredService<ILogger<RedEnvelopeDetailVM>>();
            // MessengerRegister runs synchronously inside InitializeAsync, so the handler is
            // registered when the constructor returns even though the task is not awaited.
            InitializeAsync();
        }

        private async Task InitializeAsync()
        {
            try
            {
                MessengerRegister();
                await Task.CompletedTask;
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Exception:");
            }
        }

        private void MessengerRegister()
        {
            //红包详情
            WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, string>>(this, async (r, m) =>
            {
                try
                {
                    // Other message types are ignored; m.Value serves as the envelope id for both
                    // requests.
                    if (m.Type == MessengerTypeEnum.RedEnvelopeDetail)
                    {
                        var redEnvelopeDetailResult = await _redEnvelopeDetailService.RequestRedEnvelopeDetail(new RequestRedEnvelopeDetailModel() { id = m.Value });
                        // Returning leaves any previously shown detail in place.
                        if (redEnvelopeDetailResult == null || redEnvelopeDetailResult.data == null) return;
                        // The details are shown before the open attempt, so they stay visible even
                        // if opening fails.
                        RedEnvelopeDetail = _mapper.Map<RedEnvelopeDetail>(redEnvelopeDetailResult.data);
                        RedEnvelopeDetail.Packet.Avatar = await _avatarService.LoadAvatarAsync(new Friend() { UserId = $"{RedEnvelopeDetail.Packet.UserId}" }, 4320, false, false);
                        // For example, 5 becomes 共5.00元, and 2 received of 5 gives 已领取2/5个.
                        RedEnvelopeDetail.Packet.MoneyText = $"共{RedEnvelopeDetail.Packet.Money:0.00}元";
                        RedEnvelopeDetail.Packet.UserNameText = "来自" + RedEnvelopeDetail.Packet.UserName;
                        RedEnvelopeDetail.Packet.ReceiveCountText = $"已领取{RedEnvelopeDetail.Packet.ReceiveCount}/{RedEnvelopeDetail.Packet.Count}个";


                        // Avatars load one at a time, each awaited before the next.
                        foreach (var item in RedEnvelopeDetail.List)
                        {
                            item.Avatar = await _avatarService.LoadAvatarAsync(new Friend() { UserId = $"{item.UserId}" }, 4320, false, true);
                            item.TimeText = TimeHelper.FormatTime(item.Time, "yyyy-MM-dd HH:mm:ss");
                            item.MoneyText = $"{item.Money:0.00}";
                        }

                        // Only detail resultCode 1 leads to an open attempt; any other code with
                        // data present sets HasRedEnvelopeReceived to true without opening.
                        if (redEnvelopeDetailResult.resultCode == 1)
                        {
                            var openRedEnvelopeResult = await _redEnvelopeDetailService.RequestOpenRedEnvelope(new RequestOpenRedEnvelopeModel() { id = m.Value });
                            // Only an open with resultCode 1 counts as received; a missing or
                            // refused open returns before the receipt is reported.
                            if (openRedEnvelopeResult?.resultCode != 1) return;
                            HasRedEnvelopeReceived = false;
                            // The sender's id and name come from the raw response rather than the
                            // mapped detail.
                            var friend = new Friend() { UserId = $"{redEnvelopeDetailResult.data.packet.userId}", NickName = redEnvelopeDetailResult.data.packet.userName };
                            var entity = _mapper.Map<FriendEntity>(friend);
                            _shiKuManager.ReceivedRedPack(entity, Applicate.MyAccount.nickname);//收到红包
                        }
                        else
                        {
                            HasRedEnvelopeReceived = true;
                        }
                        return;
                    }

                }
                catch (Exception e)
                {
                    _logger.LogError(e, $"Exception: MessengerTypeEnum.{Enum.GetName(typeof(MessengerTypeEnum), m.Type)}");
                }
            });
        }

        public void Dispose()
        {
            // After this, no message reaches the instance.
            WeakReferenceMessenger.Default.UnregisterAll(this);
        }

        /// <summary>
        /// 红包信息
        /// </summary>
        [ObservableProperty]
        private RedEnvelopeDetail redEnvelopeDetail;

        [ObservableProperty]
        private bool hasRedEnvelopeReceived;
    }
}
