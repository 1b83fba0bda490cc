/*
 * Keeps the new-friends list of a friend page: one row per other user, showing the latest request,
 * approval, reply, delete or block event with that user. Rows come from three places: the local
 * store through NewFriendsServices at start-up, a server fetch that is written into that store and
 * then reloaded, and live messenger notices. Each notice is turned into a VerifingFriend, saved
 * with InsertOrUpdate and moved to the top of NewFriendsList on the UI thread. Commands approve a
 * request, send a reply typed into a dialog bound to AnswerText, or refresh from the server.
 */
using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Models.Entities;
using MiriNo.Services;
using MiriNo.Views.Controls;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Wpf.Ui;
using Wpf.Ui.Controls;
using MessageBox = Wpf.Ui.Controls.MessageBox;

namespace MiriNo.ViewModels.Pages
{
  public partial class NewFriendsVM : ObservableObject
  {
    private readonly NewFriendsServices _newFriendsServices;
    private readonly AvatarService _avatarService;
    private readonly ShiKuManager _shiKuManager;
    private readonly IMapper _mapper;
    private readonly IContentDialogService _contentDialogService;
    private readonly IServiceProvider _provider;
    private readonly ILogger<NewFriendsVM> _logger;
    /// <summary>
    /// Holds the reply dialog most recently opened by ShowAnswerDialog; it is replaced on each
    /// call.
    /// </summary>
    private ContentDialog _answerContentDialog;

    /// <summary>
    /// Bound to the page. GetVerifingFriendList replaces it as a whole, while the messenger handler
    /// and ShowAnswerDialog change rows in place.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<VerifingFriend> newFriendsList = [];
    /// <summary>
    /// Filled by AnswerContentDialog, whose DataContext is this view model. Cleared before each
    /// dialog opens.
    /// </summary>
    [ObservableProperty]
    private string answerText;
    /// <summary>
    /// Resolves every dependency from the container, then starts loading without waiting for it, so
    /// the constructor returns before the list is filled.
    /// </summary>
    public NewFriendsVM(IServiceProvider provider)
    {
      _newFriendsServices = provider.GetRequiredService<NewFriendsServices>();
      _avatarService = provider.GetRequiredService<AvatarService>();
      _shiKuManager = provider.GetRequiredService<ShiKuManager>();
      _mapper = provider.GetRequiredService<IMapper>();
      _contentDialogService = provider.GetRequiredService<IContentDialogService>();
      _provider = provider.GetRequiredService<IServiceProvider>();
      _logger = provider.GetRequiredService<ILogger<NewFriendsVM>>();
      InitializeAsync();
    }
    /// <summary>
    /// Any exception from registration or the first load is logged and not thrown again.
    /// </summary>
    private async Task InitializeAsync()
    {
      try
      {
        MessengerRegister();
        await GetVerifingFriendList();
      }
      catch (Exception ex)
      {
        _logger.LogError(ex, "Exception:");
      }
    }
    /// <summary>
    /// WeakReferenceMessenger keeps only a weak reference to this recipient. Messages of the shared
    /// MessengerType whose Type matches neither branch below are ignored. Any exception is logged
    /// with the enum name of the message type.
    /// </summary>
    private void MessengerRegister()
    {
      // Registration happens before the first load, so notices arriving meanwhile are kept.
      WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, MessageEntity>>(this, async (r, m) =>
      {
        try
        {
          // Branch for actions taken by this account, so the row is keyed by toUserId, the other
          // user.
          if (m.Type == MessengerTypeEnum.UpdateNewFriends)
          {
            _logger.LogDebug($"新的朋有更新(主動)|{m.Type.GetDescription()}|Start|{JsonConvert.SerializeObject(m.Value)}");
            // A notice aimed at our own account gets no row.
            if (m.Value.toUserId.Equals(Applicate.MyAccount.userId)) return;
            var model = new VerifingFriend
            {
              UserId = m.Value.toUserId,
              NickName = m.Value.toUserName,
              LastMsgTime = Convert.ToInt32(m.Value.timeSend)
            };
            // timeSend is read as seconds since 1970 counted from local midnight. For example, a
            // value of 90 gives 00:01:30 on 1 January 1970, local time. The result is shown only
            // inside Content.
            DateTime localEpoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime dt = localEpoch.AddSeconds(model.LastMsgTime);
            switch (m.Value.type)
            {
              case kWCMessageType.FriendRequest:
                model.VerifyStatus = -3;
                model.Content = $"等待验证中...({dt:G})";
                model.StatusTag = "等待验证";
                break;
              case kWCMessageType.RequestAgree:
                model.VerifyStatus = 1;
                model.Content = $"我已通过对{m.Value.toUserName}的验证({dt:G})";
                model.StatusTag = "已添加";
                break;
              case kWCMessageType.RequestRefuse:
                // The status comes from the stored row for this user, and the tag is chosen from
                // that status.
                model.VerifyStatus = _newFriendsServices.GetVerifyStatus(model);
                model.StatusTag = model.VerifyStatus == -4 ? "通过验证" : "已回话";
                model.Content = $"我 : {m.Value.content}";
                model.IsNeedVerify = 1;
                break;
              case kWCMessageType.DeleteFriend:
                model.Content = $"已删除好友 {m.Value.toUserName}({dt:G})";
                model.NickName = m.Value.toUserName;
                model.StatusTag = "已删除";
                model.VerifyStatus = -1;
                break;
              case kWCMessageType.BlackFriend:
                model.Content = $"已将好友 {m.Value.toUserName} 拉黑({dt:G})";
                model.StatusTag = "已拉黑";
                model.NickName = m.Value.toUserName;
                model.VerifyStatus = -1;
                break;
              case kWCMessageType.RequestFriendDirectly:
                model.VerifyStatus = 1;
                model.Content = $"已添加好友{m.Value.toUserName}({dt:G})";
                model.StatusTag = "已添加";
                break;
              case kWCMessageType.PhoneContactToFriend:
                model.VerifyStatus = 1;
                model.Content = $"{m.Value.toUserName}通过手机联系人添加我为好友({dt:G})";
                model.StatusTag = "已添加";
                break;
              case kWCMessageType.CancelBlackFriend:
                // The nickname is taken from the stored record for toUserId instead of from the
                // message.
                var friend = _newFriendsServices.GetByUserId(m.Value.toUserId);
                model.Content = $"已将 {friend.NickName} 移出黑名单({dt:G})";
                model.StatusTag = "已添加";
                model.VerifyStatus = 1;
                break;
            }
            _logger.LogDebug($"新的朋有更新(主動)|{m.Type.GetDescription()}|{nameof(VerifingFriend)}|{JsonConvert.SerializeObject(model)}");
            // The formatted time above used the Int32 copy. The saved row takes timeSend as it
            // arrived.
            model.LastMsgTime = m.Value.timeSend;
            // Saved to the store before the UI changes, so a later GetVerifingFriendList returns
            // the same row.
            _newFriendsServices.InsertOrUpdate(model);
            _logger.LogDebug($"新的朋有更新(主動)|{m.Type.GetDescription()}|更新UI|{JsonConvert.SerializeObject(model)}");
            // Collection changes must run on the UI thread. The avatar is loaded first, then any
            // existing row for the user is removed right before the insert, so each user appears once.
            DispatcherHelper.UpdateOnUIThread(async () =>
            {
              model.Avatar = await _avatarService.LoadAvatarAsync(model, isThumb: true);
              var friend = NewFriendsList.FirstOrDefault(x => x.UserId == model.UserId);
              if (friend is not null) NewFriendsList.Remove(friend);
              NewFriendsList.Insert(0, model);
            });
            _logger.LogDebug($"新的朋有更新(主動)|{m.Type.GetDescription()}|End");
          }
          // Branch for actions by the other user, so the row is keyed by fromUserId and Type keeps
          // the message type.
          if (m.Type == MessengerTypeEnum.UpdateNewFriendsVerifyMessage)
          {
            _logger.LogDebug($"新的朋有更新(被動)|{m.Type.GetDescription()}|Start|{JsonConvert.SerializeObject(m.Value)}");
            // Notices that come from our own account are skipped here; that account's actions are
            // handled in the branch above.
            if (m.Value.fromUserId.Equals(Applicate.MyAccount.userId)) return;
            var model = new VerifingFriend
            {
              UserId = m.Value.fromUserId,
              NickName = m.Value.fromUserName,
              Type = Convert.ToInt32(m.Value.type),
              LastMsgTime = Convert.ToInt32(m.Value.timeSend)
            };
            DateTime localEpoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
            DateTime dt = localEpoch.AddSeconds(model.LastMsgTime);
            switch (m.Value.type)
            {
              case kWCMessageType.FriendRequest:
                // The only case here that sets IsNeedVerify to 1. Content is the requester's own
                // text.
                model.VerifyStatus = -4;
                model.StatusTag = "通过验证";
                model.Content = m.Value.content;
                model.IsNeedVerify = 1;
                break;
              case kWCMessageType.RequestAgree:
                model.VerifyStatus = 1;
                model.StatusTag = "已添加";
                model.Content = $"验证被 {m.Value.fromUserName} 通过了({dt:G})";
                model.IsNeedVerify = 0;
                break;
              case kWCMessageType.RequestRefuse:
                // A stored status of -3 becomes 5, and StatusTag is then left as the initializer
                // left it. Any other stored status keeps its value and gets a tag.
                model.VerifyStatus = _newFriendsServices.GetVerifyStatus(model);
                if (model.VerifyStatus == -3)
                  model.VerifyStatus = 5;
                else
                  model.StatusTag = "通过验证";
                model.Content = $"{m.Value.fromUserName} : {m.Value.content}";
                break;
              case kWCMessageType.DeleteFriend:
                model.Content = $"{m.Value.fromUserName} 已删除了我({dt:G})";
                model.StatusTag = "被删除";
                model.VerifyStatus = 0;
                break;
              case kWCMessageType.BlackFriend:
                model.VerifyStatus = 0;
                model.StatusTag = "被拉黑";
                model.Content = $"{m.Value.fromUserName} 拉黑了我({dt:G})";
                break;
              case kWCMessageType.RequestFriendDirectly:
                model.VerifyStatus = 1;
                model.Content = $"{m.Value.fromUserName} 添加你为好友({dt:G})";
                model.StatusTag = "已添加";
                break;
              case kWCMessageType.CancelBlackFriend:
                model.VerifyStatus = 1;
                model.Content = $"{m.Value.fromUserName} 取消了黑名单({dt:G})";
                model.StatusTag = "已添加";
                break;
            }
            _logger.LogDebug($"新的朋有更新(被動)|{m.Type.GetDescription()}|{nameof(VerifingFriend)}|{JsonConvert.SerializeObject(model)}");
            // As in the branch above, the saved time is the raw timeSend and not the Int32 used
            // for display.
            model.LastMsgTime = m.Value.timeSend;
            _newFriendsServices.InsertOrUpdate(model);
            _logger.LogDebug($"新的朋有更新(被動)|{m.Type.GetDescription()}|更新UI|{JsonConvert.SerializeObject(model)}");
            // The same remove-then-insert on the UI thread keeps one row per user, with the newest
            // at the top.
            DispatcherHelper.UpdateOnUIThread(async () =>
            {
              model.Avatar = await _avatarService.LoadAvatarAsync(model, isThumb: true);
              var friend = NewFriendsList.FirstOrDefault(x => x.UserId == model.UserId);
              if (friend is not null) NewFriendsList.Remove(friend);
              NewFriendsList.Insert(0, model);
            });
            _logger.LogDebug($"新的朋有更新(被動)|{m.Type.GetDescription()}|End");
          }
        }
        catch (Exception ex)
        {
          _logger.LogError(ex, $"Exception: MessengerTypeEnum.{Enum.GetName(typeof(MessengerTypeEnum), m.Type)}");
        }
      });
    }

    /// <summary>
    /// Asks the server to add the requester as a friend. A null response ends the command without
    /// feedback.
    /// </summary>
    [RelayCommand]
    private async Task ApproveVerification(VerifingFriend verifingFriend)
    {
      var res = await _newFriendsServices.RequestAddFriend(new RequestAddFriendModel()
      {
        toUserId = verifingFriend.UserId
      });
      if (res is null) return;
      // One dialog is prepared and is shown only for the codes that report a message.
      MessageBox box = new()
      {
        CloseButtonText = "关闭",
        Title = "提示"
      };
      // Codes 1, 2 and 100514 all notify the requester of the approval, and only code 1 also runs
      // VerifyAccount. Codes 3, 1100801 and 1100802 show a message. Any other code does nothing.
      switch (res.resultCode)
      {
        case 1:
          // Runs the label-list lookup for the new friend.
          VerifyAccount(verifingFriend.UserId);
          _shiKuManager.SendAgreeFriendMsg(new()
          {
            UserId = verifingFriend.UserId,
            NickName = verifingFriend.NickName
          });
          // Announces the new friendship to other messenger subscribers with a minimal Friend that
          // has only an id and a nickname.
          WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, Friend>(MessengerTypeEnum.BecomeFriend, new Friend { UserId = verifingFriend.UserId, NickName = verifingFriend.NickName }));
          break;
        case 2:
          _shiKuManager.SendAgreeFriendMsg(new()
          {
            UserId = verifingFriend.UserId,
            NickName = verifingFriend.NickName
          });
          break;
        case 3:
          box.Content = "已经添加该好友, 不能重复添加";
          box.ShowDialogAsync();
          break;
        case 1100801:
          box.Content = "对方拒绝被添加";
          box.ShowDialogAsync();
          break;
        case 1100802:
          box.Content = "你已经被对方拉黑, 不能添加对方";
          box.ShowDialogAsync();
          break;
        case 100514:
          _shiKuManager.SendAgreeFriendMsg(new()
          {
            UserId = verifingFriend.UserId,
            NickName = verifingFriend.NickName
          });
          break;
      }
    }

    /// <summary>
    /// Opens the reply dialog for one row and sends the reply only on the primary button. Cancel or
    /// close leaves the list as it is.
    /// </summary>
    [RelayCommand]
    private async Task ShowAnswerDialog(VerifingFriend verifingFriend)
    {
      try
      {
        // Cleared first so the dialog does not show the previous reply.
        AnswerText = string.Empty;
        _answerContentDialog = new AnswerContentDialog(_contentDialogService.GetDialogHost())
        {
          DataContext = this
        };
        var result = await _answerContentDialog.ShowAsync();
        if (result != ContentDialogResult.Primary) return;
        var toUser = new FriendEntity()
        {
          UserId = verifingFriend.UserId,
          NickName = verifingFriend.NickName
        };
        // Sends AnswerText to the user of the row, then shows the reply as that row's Content. The
        // change is not saved to the store.
        _shiKuManager.SendAnswerBack(AnswerText, toUser);
        NewFriendsList.FirstOrDefault(x => x.UserId == verifingFriend.UserId).Content = "我：" + AnswerText;
      }
      catch (Exception ex)
      {
        _logger.LogError(ex, "Exception:");
      }
    }

    /// <summary>
    /// Command wrapper that logs failures from RefreshNewFriends instead of letting them reach the
    /// UI.
    /// </summary>
    [RelayCommand]
    private async Task RefreshNewFriendList()
    {
      try
      {
        await RefreshNewFriends();
      }
      catch (Exception ex)
      {
        _logger.LogError(ex, "Exception:");
      }
    }

    /// <summary>
    /// Fetches page 0 with a page size of 100, so one call requests at most 100 entries. A null
    /// response or a resultCode other than 1 is logged and leaves the list unchanged.
    /// </summary>
    public async Task RefreshNewFriends()
    {
      var res = await _newFriendsServices.RequestNewFriendList(new RequestNewFriendListModel()
      {
        pageIndex = "0",
        pageSize = "100"
      });
      if (res is null)
      {
        _logger.LogDebug("_friendListService.RequestNewFriends is null");
        return;
      }
      if (res.resultCode != 1)
      {
        _logger.LogDebug($"_friendListService.RequestNewFriends|{JsonConvert.SerializeObject(res)}");
        return;
      }
      foreach (var item in res.data)
      {
        // AutoMapper builds the row from the response item. Type, NickName, Content and
        // LastMsgTime come from that mapping.
        var verifingFriend = _mapper.Map<VerifingFriend>(item);
        // Uses the same 1970 local-time conversion as the messenger handler to format the event
        // time.
        DateTime localEpoch = TimeZone.CurrentTimeZone.ToLocalTime(new DateTime(1970, 1, 1));
        DateTime dt = localEpoch.AddSeconds(verifingFriend.LastMsgTime);
        // Same mapping as the incoming-notice branch, but it switches on the integer Type and
        // reads names and text from the mapped row.
        switch (verifingFriend.Type)
        {
          // 請求加為好友
          case (int)kWCMessageType.FriendRequest:
            verifingFriend.VerifyStatus = -4;
            verifingFriend.StatusTag = "通过验证";
            verifingFriend.Content = verifingFriend.Content;
            verifingFriend.IsNeedVerify = 1;
            break;
          // 通過驗證
          case (int)kWCMessageType.RequestAgree:
            verifingFriend.VerifyStatus = 1;
            verifingFriend.StatusTag = "已添加";
            verifingFriend.Content = $"验证被 {verifingFriend.NickName} 通过了({dt:G})";
            verifingFriend.IsNeedVerify = 0;
            break;
          // 對方回應
          case (int)kWCMessageType.RequestRefuse:
            // As with live notices, a stored status of -3 becomes 5 and leaves StatusTag as
            // mapped. Any other status keeps its value and gets a tag.
            verifingFriend.VerifyStatus = _newFriendsServices.GetVerifyStatus(verifingFriend);
            if (verifingFriend.VerifyStatus == -3)
              verifingFriend.VerifyStatus = 5;
            else
              verifingFriend.StatusTag = "通过验证";
            verifingFriend.Content = $"{verifingFriend.NickName} : {verifingFriend.Content}";
            break;
          // 對方刪除自己
          case (int)kWCMessageType.DeleteFriend:
            verifingFriend.Content = $"{verifingFriend.NickName} 已删除了我({dt:G})";
            verifingFriend.StatusTag = "被删除";
            verifingFriend.VerifyStatus = 0;
            break;
          // 對方拉黑自己
          case (int)kWCMessageType.BlackFriend:
            verifingFriend.VerifyStatus = 0;
            verifingFriend.StatusTag = "被拉黑";
            verifingFriend.Content = $"{verifingFriend.NickName} 拉黑了我({dt:G})";
            break;
          case (int)kWCMessageType.RequestFriendDirectly:
            verifingFriend.VerifyStatus = 1;
            verifingFriend.Content = $"{verifingFriend.NickName} 添加你为好友({dt:G})";
            verifingFriend.StatusTag = "已添加";
            break;
          case (int)kWCMessageType.CancelBlackFriend:
            verifingFriend.VerifyStatus = 1;
            verifingFriend.Content = $"{verifingFriend.NickName} 取消了黑名单({dt:G})";
            verifingFriend.StatusTag = "已添加";
            break;
        }
        // Each entry is saved before the full reload below, so the page shows stored rows and not
        // the server response itself.
        _newFriendsServices.InsertOrUpdate(verifingFriend);
      }
      // Reloads everything from the store. This replaces the collection, including rows that came
      // only from messenger notices.
      await GetVerifingFriendList();
    }
    /// <summary>
    /// Loads the stored rows, fetches thumbnail avatars one at a time, then assigns a new
    /// collection once. The generated property raises a single change notification.
    /// </summary>
    private async Task GetVerifingFriendList()
    {
      try
      {
        List<VerifingFriend> verifingFriendList = _newFriendsServices.GetVerifingFriendList();
        foreach (VerifingFriend item in verifingFriendList)
        {
          item.Avatar = await _avatarService.LoadAvatarAsync(item, isThumb: true);
        }
        // Assigning NewFriendsList only after every avatar has loaded means the page never shows
        // rows without avatars from this load.
        NewFriendsList = [.. verifingFriendList];
      }
      catch (Exception ex)
      {
        _logger.LogError(ex, "Exception:");
      }
    }
    /// <summary>
    /// Returns early when no API URL is configured or the user id is blank. Otherwise it requests
    /// the user label list with label "1".
    /// </summary>
    private async Task VerifyAccount(string userId)
    {
      if (string.IsNullOrEmpty(Applicate.URLDATA.data.apiUrl) || string.IsNullOrWhiteSpace(userId))
        return;
      var userLabelListRes = await _newFriendsServices.RequestUserLabelList(new RequestUserLabelListModel() { label = "1" });
      // A null response or a resultCode other than 1 ends the method without further work.
      if (userLabelListRes is null)
        return;
      if (userLabelListRes.resultCode != 1)
        return;
      userLabelListRes.data.Contains(userId);
    }
  }
}
