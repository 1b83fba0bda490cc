/*
 * Drives one chat window: it pages message history from local storage, sends text, replies, media,
 * files, GIFs, red packets and forwards, and runs the group-admin, notice and robot dialogs.
 * Setting SelectedFriend is the entry point. Its change handler runs LoadChat, which swaps in a
 * new cancellation token, clears the view and loads the first page, then the settings for a friend
 * or a group. Awaited work from an older chat checks that token and drops its results. Incoming
 * messages and leave-group events arrive through WeakReferenceMessenger. While LoadGroupManage
 * fills the group switches, the _isLoadingRoom flag stops those changes from being sent back to
 * the server.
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
using MiriNo.Repositories;
using MiriNo.Services;
using MiriNo.Views.Controls;
using MiriNo.Views.Pages;
using MiriNo.Views.UserControls;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.ObjectModel;
using System.Net.Http;
using System.Net.Http.Json;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using Wpf.Ui;
using Wpf.Ui.Controls;


using MiriNo.Services.Interface;
using Microsoft.Win32;
using MiriNo.Views.Windows;
using MiriNo.Helpers.secure;
using System.Security.Cryptography;
using System.Text;

namespace MiriNo.ViewModels.Pages
{
    public partial class ChatBoxVM : ObservableObject, IDisposable
    {
        #region service
        /// <summary>
        /// Services are resolved once in the constructor. _downloadService is the only one fetched
        /// with GetService instead of GetRequiredService, so it can be null.
        /// </summary>
        readonly ChatBoxService _chatBoxService;
        readonly UserInfoDetailService _userInfoDetailService;
        readonly IContentDialogService _contentDialogService;
        readonly ShiKuManager _welleTecManager;
        readonly IFriendRepo _friendRepo;
        readonly IRoomMemberRepo _roomMemberRepo;
        readonly AvatarService _avatarService;
        readonly DownMsgRecord _downMsgRecord;
        readonly IDownloadService _downloadService;
        readonly IMapper _mapper;
        readonly ILogger<ChatBoxVM> _logger;
        readonly IServiceProvider _provider;
        readonly ISnackbarService _snackbarService;

        #endregion service

        #region var

        #region loading
        /// <summary>
        /// Counts the history pages loaded so far for the open chat. LoadMoreMessagesAsync asks for
        /// page _pageIndex + 1, so the first request after LoadChat resets it to 0 is for page 1.
        /// </summary>
        int _pageIndex;
        /// <summary>
        /// Page size for history. A page shorter than this sets IsDisableScrollLoad, so scrolling
        /// to the top stops loading.
        /// </summary>
        const int LoadCnt = 10;

        #endregion loading

        /// <summary>
        /// Bound to the view. It mirrors the private _isLoading guard while a history page loads.
        /// </summary>
        [ObservableProperty]
        bool isLoading;

        [ObservableProperty]
        bool isScrollEnabled;

        /// <summary>
        /// When true, Send hands every outgoing message to MultiSend instead of the open chat. Its
        /// change handler also sets IsEnableInput to the same value.
        /// </summary>
        [ObservableProperty]
        bool isMultiSend;

        /// <summary>
        /// The open chat, either a friend or a group (IsGroup == 1, with the group id in UserId).
        /// Every change runs LoadChat, and setting it to null closes the chat.
        /// </summary>
        [ObservableProperty]
        Friend selectedFriend;

        /// <summary>
        /// Video paths picked in PickMedia. Image paths go to the private _selectedImages list
        /// instead.
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<string> selectedVideos = new ObservableCollection<string>();

        /// <summary>
        /// @菜单成员信息
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<RoomMember> groupMembers;

        /// <summary>
        /// 已选的好友列表
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<Friend> selectedAddFriends;

        /// <summary>
        /// 可选召唤列表
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<Friend> availableAddFriendList;

        /// <summary>
        /// 已选转发给选择列表
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<Friend> selectedForwardTo;

        /// <summary>
        /// 可选转发给列表
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<Friend> availableForwardToList;

        /// <summary>
        /// True while a chat is open or multi-send is on. LoadGroupAsync clears it for non-managers
        /// while they or the whole group are banned.
        /// </summary>
        [ObservableProperty]
        private bool isEnableInput;

        /// <summary>
        /// Visible only while FilterAtMembers has at least one entry.
        /// </summary>
        [ObservableProperty]
        private Visibility isShowAtMembers;

        #region flyout
        /// <summary>
        /// Raises a change for SelectedImagesTitle, which formats this count. UpdateSelectedCnt
        /// sets it from _selectedImages.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(SelectedImagesTitle))]
        int selectedImagesCnt;

        /// <summary>
        /// True while any image or video is waiting to be sent. UpdateSelectedCnt recomputes it.
        /// </summary>
        [ObservableProperty]
        bool isShowSendImageBtn;

        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(SelectedVideosTitle))]
        int selectedVideosCnt;

        #endregion flyout

        /// <summary>
        /// 输入框表情包开关
        /// </summary>
        [ObservableProperty]
        private bool isGifFlyoutOpen = false;

        /// <summary>
        /// 输入框表情开关
        /// </summary>
        [ObservableProperty]
        private bool isEmojiFlyoutOpen = false;

        /// <summary>
        /// 用户详情信息弹窗开关
        /// </summary>
        [ObservableProperty]
        private bool isUserInfoDetailFlyoutOpen = false;

        /// <summary>
        /// 输入框表情包选择页
        /// </summary>
        [ObservableProperty]
        private GifSelectionPage gifSelectionPage;

        /// <summary>
        /// 输入框表情选择页
        /// </summary>
        [ObservableProperty]
        private EmojiSelectionPage emojiSelectionPage;

        /// <summary>
        /// 用户详情信息页
        /// </summary>
        [ObservableProperty]
        private UserInfoDetailPage userInfoDetailPage;

        /// <summary>
        /// 需要加载到图片预览组件的url
        /// </summary>
        [ObservableProperty]
        private string imageForViewer;

        /// <summary>
        /// 准备进行逐条转发的消息
        /// </summary>
        [ObservableProperty]
        private Message forwardFromMessage;

        /// <summary>
        /// 公告滚动条
        /// </summary>
        [ObservableProperty]
        private string noticeMarquee;

        /// <summary>
        /// 回复的消息
        /// </summary>
        [ObservableProperty]
        private Message replyMessage;

        /// <summary>
        /// 输入框文本
        /// </summary>
        [ObservableProperty]
        private string inputBoxText = string.Empty;

        /// <summary>
        /// 筛选出的要@的群成员
        /// </summary>
        [ObservableProperty]
        private ObservableCollection<RoomMember> filterAtMembers;

        /// <summary>
        /// The view sets this when an entry in the @ list is chosen. The change handler completes
        /// the name and then resets it to null, so picking the same member again counts as a new
        /// change.
        /// </summary>
        [ObservableProperty]
        RoomMember atMember;

        /// <summary>
        /// My role in the open group. OnRoleChanged derives IsGroupManager and RobotUISwitchStatus
        /// from it.
        /// </summary>
        [ObservableProperty]
        RoomMemberRoleEnum role;

        /// <summary>
        /// Shown as the inverse of the server's isLook flag: isLook 0 means checked. Its change
        /// handler therefore sends !value.
        /// </summary>
        [ObservableProperty]
        bool isPublicGroupChecked;

        /// <summary>
        /// 是否禁止成员发言
        /// </summary>
        [ObservableProperty]
        private bool isBannedAllChecked;

        /// <summary>
        /// This switch and the ones below mirror room flags in which 1 means on. Their change
        /// handlers send the new value through UpdateRoom.
        /// </summary>
        [ObservableProperty]
        bool isShowReadNumChecked;

        [ObservableProperty]
        bool isGroupInviteConfirmChecked;

        [ObservableProperty]
        bool isRemoveMemberNoticeChecked;

        /// <summary>
        /// 允许给群成员发送私信
        /// </summary>
        [ObservableProperty]
        private bool isAllowMemberDirectMessageChecked;

        /// <summary>
        /// 允许成员邀请群内好友加入
        /// </summary>
        [ObservableProperty]
        private bool isAllowMemberInviteFriendChecked;

        /// <summary>
        /// 允许成员查看群成员
        /// </summary>
        [ObservableProperty]
        private bool isAllowShowGroupMemberChecked;

        /// <summary>
        /// Taken from room.robotStatus. It drives the CanExecute of ShowRoomRobotCommand, so a
        /// change re-queries whether the robot list can open.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(ShowRoomRobotCommand))]
        RoomRobotStatusEnum robotBGSwitchStatus;

        /// <summary>
        /// On only for the group owner or an admin (set in OnRoleChanged). It drives the CanExecute
        /// of SwitchRobotUICommand.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SwitchRobotUICommand))]
        RoomRobotStatusEnum robotUISwitchStatus;

        [ObservableProperty]
        bool isAllowMemberUploadChecked;

        [ObservableProperty]
        bool isAllowMemberConferenceChecked;

        [ObservableProperty]
        bool isAllowMemberCourseChecked;

        /// <summary>
        /// Editable group name. EditGroupName copies it to _tempGroupName so that CancelGroupName
        /// can restore it.
        /// </summary>
        [ObservableProperty]
        string groupName;

        /// <summary>
        /// Each Visibility/Enabled pair in this block shows the save and cancel buttons and unlocks
        /// the text box. Edit turns them on; Cancel and a successful Save turn them off.
        /// </summary>
        [ObservableProperty]
        Visibility isShowGroupNameEdit;

        [ObservableProperty]
        bool isGroupNameEnabled;

        [ObservableProperty]
        string groupDescription;

        [ObservableProperty]
        Visibility isShowGroupDescriptionEdit;

        [ObservableProperty]
        bool isGroupDescriptionEnabled;

        [ObservableProperty]
        string groupNickName;

        [ObservableProperty]
        Visibility isShowGroupNickNameEdit;

        [ObservableProperty]
        bool isGroupNickNameEnabled;

        [ObservableProperty]
        Visibility isShowRemarkNameEdit;

        [ObservableProperty]
        bool isRemarkNameEnabled;

        [ObservableProperty]
        Visibility isShowDescribeEdit;

        [ObservableProperty]
        bool isDescribeEnabled;

        [ObservableProperty]
        Visibility isShowRemarkEdit;

        [ObservableProperty]
        bool isRemarkEnabled;

        /// <summary>
        /// The menu label flips with _isMuted: "取消免打扰" while muted, "消息免打扰" otherwise.
        /// </summary>
        [ObservableProperty]
        string muteText;

        /// <summary>
        /// The menu label follows SelectedFriend.TopTime: 0 shows "置顶聊天", any other value shows
        /// "取消置顶".
        /// </summary>
        [ObservableProperty]
        string topChatText;

        /// <summary>
        /// Notices from the room record. After a delete, the last remaining one feeds
        /// NoticeMarquee.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<GroupNotice> groupNotices;

        [ObservableProperty]
        string addGroupNoticeContent;

        /// <summary>
        /// The join address encoded in the group QR code. ShowGroupQRCode builds it.
        /// </summary>
        [ObservableProperty]
        string groupUrl;

        /// <summary>
        /// The PNG from QRCoder, decoded with OnLoad caching so the bitmap does not need its stream
        /// after EndInit.
        /// </summary>
        [ObservableProperty]
        BitmapImage groupQRCode;

        /// <summary>
        /// The balance string from the server, set before the red-packet password dialog opens.
        /// </summary>
        [ObservableProperty]
        string walletBalance;

        [ObservableProperty]
        bool isRightSideBarChecked;

        [ObservableProperty]
        bool isRightSideBarContentEnabled;

        [ObservableProperty]
        double rightSideBarGridColumnDefinitionMinWidth;

        /// <summary>
        /// Deserialized from the objectId of a RoomIsVerify message. The confirm dialog shows it,
        /// and its Members are passed to InviteAsync.
        /// </summary>
        [ObservableProperty]
        GroupInviteMessage groupInviteMessage;

        /// <summary>
        /// Product name passed with ProductAccount to SetProductAccount.
        /// </summary>
        [ObservableProperty]
        string selectedSetProduct;

        #region machine
        /// <summary>
        /// Robot entries fetched anew on each pass of the ShowRoomRobot loop.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<RoomRobot> roomRobotList;
        /// <summary>
        /// Filled from room.robotStatus while _isLoadingRoom is set. SwitchRobotUI reads it after
        /// the user toggles it, and flips it back if the server refuses.
        /// </summary>
        [ObservableProperty]
        bool isRobotUISwitchChecked;

        /// <summary>
        /// The editor fields from here down are filled by EditRoomRobot from the chosen robot, or
        /// cleared for a new one. For the Timer type, AddRoomRobotKey holds the crontab expression.
        /// </summary>
        [ObservableProperty]
        RoomRobotTypeEnum selectedAddRoomRobotType;

        [ObservableProperty]
        string addRoomRobotKey;

        [ObservableProperty]
        string addRoomRobotValue;

        [ObservableProperty]
        bool isAddRoomRobotExecuteOnce;

        [ObservableProperty]
        string addRoomRobotRemark;

        #endregion
        /// <summary>
        /// Sent as the taskDay string with every multi-send request.
        /// </summary>
        public int _taskDay;
        #endregion var


        public bool HasSetSelectedFriendForChatWindow { get; set; }
        /// <summary>
        /// The message the view should keep in sight after a history page is inserted above it. On
        /// the first page it is the newest message instead.
        /// </summary>
        public Message ScrollToMessage { get; set; }

        /// <summary>
        /// Snapshots taken by each Edit command and written back by the matching Cancel command.
        /// Save leaves the edited value in place.
        /// </summary>
        string _tempGroupName;
        string _tempGroupDescription;
        string _tempGroupNickName;
        string _tempRemarkName;
        string _tempDescribe;
        string _tempRemark;


        /// <summary>
        /// Replaced on every LoadChat. Loads capture its token before awaiting and discard their
        /// results once a newer chat has cancelled it.
        /// </summary>
        CancellationTokenSource _cts;
        /// <summary>
        /// Set when a page comes back short, so scrolling to the top loads no more; cleared when a
        /// chat opens.
        /// </summary>
        bool IsDisableScrollLoad;
        /// <summary>
        /// Re-entry guard for LoadMoreMessagesAsync. Scroll events that arrive while a page is
        /// loading are ignored.
        /// </summary>
        bool _isLoading;

        /// <summary>
        /// Created the first time ShowGroupMember runs and reused after that, so the member filter
        /// is cleared by message rather than by a new dialog.
        /// </summary>
        ContentDialog _groupMemberContentDialog;





        #region 红包
        /// <summary>
        /// 取消发送红包 true：取消 false：正常执行
        /// </summary>
        bool _isCancelSendRedEnvelope;
        ContentDialog _sendRedEnvelopeCodeContentDialog;
        ContentDialog _redEnvelopeRecordsContentDialog;
        /// <summary>
        /// Zero-based page indexes for the two record lists. ShowRedEnvelopeRecords resets them,
        /// and each advances only after a successful page.
        /// </summary>
        private int receiveRecordsPageIndex;
        private int sendRecordsPageIndex;
        /// <summary>
        /// Page size for the record lists. A page shorter than this disables further scroll loading
        /// for that list.
        /// </summary>
        const int RecordsPageSize = 20;

        /// <summary>
        /// 要发的红包
        /// </summary>
        [ObservableProperty]
        SendRedEnvelopeParams sendRedEnvelopeParams;

        /// <summary>
        /// 红包领取记录与发送记录
        /// </summary>
        [ObservableProperty]
        ObservableCollection<RedEnvelopeReceiveRecords> redEnvelopeReceiveRecords = [];

        /// <summary>
        /// Sent-record rows, with SendTime rewritten from seconds to a display string.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<RedEnvelopeSendRecords> redEnvelopeSendRecords = [];

        /// <summary>
        /// 红包详情页（本聊天框第一次打开红包时创建）
        /// </summary>
        [ObservableProperty]
        RedEnvelopeDetailPage redEnvelopeDetailPage;

        /// <summary>
        /// Closing the flyout clears SelectedMessage through its change handler.
        /// </summary>
        [ObservableProperty]
        bool isRedEnvelopeDetailFlyoutOpen;

        /// <summary>
        /// 发红包：填写 → 余额 → 支付密码 → 取码 → 支付私钥（没有时取回，服务器也没有时生成并上传）→ 发出 → 红包消息（内容为红包 id）
        /// </summary>
        [RelayCommand]
        async Task SendRedEnvelope()
        {
            // p and SendRedEnvelopeParams are the same object. The dialog binds to this view
            // model, so what the user types lands in p.
            var p = SendRedEnvelopeParams = new() { Count = 1, Greeting = "恭喜发财，大吉大利" };
            // Any result other than Primary, such as closing the dialog, abandons the send before
            // any request is made.
            if (await new SendRedEnvelopeContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this }.ShowAsync() != ContentDialogResult.Primary) return;
            // Example: money 0 with count 3, or money 10 with count 0, stops here with a warning.
            // Money 10 with count 3 goes on.
            if (p.Money <= 0 || p.Count <= 0)
            {
                Warn("金额和个数必须大于0");
                return;
            }
            // A failed balance request is reported by IsOk and ends the flow.
            var balance = await _chatBoxService.RequestWalletBalance(new ApiRequest());
            if (!IsOk(balance)) return;
            WalletBalance = balance.data.balance;
            // The second dialog collects the payment password into p.Code. The outcome is kept in
            // _isCancelSendRedEnvelope.
            _sendRedEnvelopeCodeContentDialog = new SendRedEnvelopeCodeContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this };
            _isCancelSendRedEnvelope = await _sendRedEnvelopeCodeContentDialog.ShowAsync() != ContentDialogResult.Primary;
            if (_isCancelSendRedEnvelope) return;
            // 支付密码以 HMAC（密钥为密码的 MD5）证明，不发出
            var salt = TimeHelper.CurrentTimeMillis().ToString();
            // The HMAC input is the user id followed by the timestamp salt. A null Code is treated
            // as an empty string. The same mac is reused below when a new pay key is uploaded.
            var mac = MAC.EncodeBase64(Applicate.MyAccount.userId + salt, Encoding.UTF8.GetBytes(SkSSLUtils.CiphertextPayPwd(p.Code ?? "")));
            // The returned codeId authorizes the send request further down.
            var code = await _chatBoxService.RequestGetCode(new RequestGetCodeModel { mac = mac, salt = salt });
            if (!IsOk(code)) return;
            // A fresh 1024-bit key pair, disposed when the method returns. It is uploaded only
            // when neither the service nor the server has a private key.
            using var rsa = RSA.Create(1024);
            // Short-circuit chain: a key held by the service skips both requests, and a non-empty
            // key from the server skips the upload. The method returns only when both are missing
            // and the upload of the new key pair fails.
            if (_chatBoxService.GetPrivateKey() == null && (await _chatBoxService.RequestPrivateKey(new RequestPrivateKeyModel()))?.data?.privateKey is null or ""
                && !IsOk(await _chatBoxService.RequestUploadPayKey(new RequestUploadPayKeyModel { privateKey = Convert.ToBase64String(rsa.ExportRSAPrivateKey()), publicKey = Convert.ToBase64String(rsa.ExportRSAPublicKey()), mac = mac }))) return;
            // The signing key is whatever GetPrivateKey returns after the steps above. It replaces
            // the freshly generated key inside rsa.
            rsa.ImportRSAPrivateKey(_chatBoxService.GetPrivateKey(), out _);
            // All fields are strings. For a group, roomJid is the group id and toUserId is empty;
            // for a single chat it is the reverse. time repeats the salt.
            var data = new RequestSendRedEnvelopeData { type = $"{(int)p.Type}", moneyStr = $"{p.Money}", count = $"{p.Count}", greetings = p.Greeting, roomJid = RoomJid, toUserId = SelectedFriend.IsGroup == 1 ? "" : SelectedFriend.UserId, time = salt };
            // Signed text example: money 10, count 3, single chat with user u1 and salt s gives
            // "10" + "3" + "" + "u1" + s. It is signed with SHA-256 and PKCS#1 padding.
            data.mac = Convert.ToBase64String(rsa.SignData(Encoding.UTF8.GetBytes(data.moneyStr + data.count + data.roomJid + data.toUserId + salt), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
            // The signed data travels as a JSON string inside the request, next to the codeId and
            // salt.
            var sent = await _chatBoxService.RequestSendRedEnvelope(new RequestSendRedEnvelopeModel { codeId = code.data.codeId, salt = salt, data = JsonConvert.SerializeObject(data) });
            // On success, the red-packet chat message carries only the envelope id as its content.
            if (IsOk(sent)) await Send(kWCMessageType.RedPacket, sent.data.id);
        }

        /// <summary>
        /// 点击红包消息：显示详情页，详情页收到 RedEnvelopeDetail 后查看并领取（显示用的 Content 已被改写，id 取自本地记录）
        /// </summary>
        partial void OnSelectedMessageChanged(Message value)
        {
            // Only red-packet messages open the detail flyout. Selecting any other message, for
            // example for the context menu, does nothing here.
            if (value?.Type != kWCMessageType.RedPacket) return;
            // Created on the first red packet opened in this chat box and kept for later ones.
            RedEnvelopeDetailPage ??= _provider.GetRequiredService<RedEnvelopeDetailPage>();
            IsRedEnvelopeDetailFlyoutOpen = true;
            // The id is read from the stored entity, because the displayed message's Content has
            // been rewritten for display.
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, string>(MessengerTypeEnum.RedEnvelopeDetail, GetEntity(value).content));
        }

        // 详情关闭时取消选中，再点同一个红包才会再打开
        partial void OnIsRedEnvelopeDetailFlyoutOpenChanged(bool value) { if (!value) SelectedMessage = null; }

        /// <summary>
        /// 红包记录：先各读第一页再建对话框，第一页的暂停/完成消息便不会让新对话框的滚动处理挂上两次
        /// </summary>
        [RelayCommand]
        async Task ShowRedEnvelopeRecords()
        {
            // Both indexes go back to page 0 and both lists are emptied, so reopening the dialog
            // never mixes in old rows.
            receiveRecordsPageIndex = sendRecordsPageIndex = 0;
            RedEnvelopeReceiveRecords.Clear();
            RedEnvelopeSendRecords.Clear();
            await LoadRedEnvelopeReceiveRecordsAsync();
            await LoadRedEnvelopeSendRecordsAsync();
            _redEnvelopeRecordsContentDialog = new RedEnvelopeRecordsContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this };
            await _redEnvelopeRecordsContentDialog.ShowAsync();
        }

        /// <summary>
        /// Sends a bare notification that the records dialog uses to pause, finish or disable its
        /// scroll loading.
        /// </summary>
        static void NotifyRedEnvelopeRecords(MessengerTypeEnum type) => WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum>(type));

        /// <summary>
        /// The server sends seconds as text. long.Parse throws FormatException on anything that is
        /// not a number.
        /// </summary>
        static string RecordTime(string seconds) => TimeHelper.FormatTime(long.Parse(seconds), "yyyy-MM-dd HH:mm");

        /// <summary>
        /// 下一页领取记录：加载时暂停滚动加载，不足一页时停止
        /// </summary>
        public async Task LoadRedEnvelopeReceiveRecordsAsync()
        {
            // Pausing first keeps the dialog's scroll handler from requesting the same page again
            // while this one is in flight.
            NotifyRedEnvelopeRecords(MessengerTypeEnum.PauseRedEnvelopeReceiveRecordsScrollChangedEvent);
            var result = await _chatBoxService.RequestRedEnvelopeReceiveRecords(new RequestRedEnvelopeReceiveRecordsModel { pageIndex = $"{receiveRecordsPageIndex}", pageSize = $"{RecordsPageSize}" });
            if (IsOk(result))
            {
                // The index advances only on success, so a failed page is requested again on the
                // next scroll.
                receiveRecordsPageIndex++;
                foreach (var r in result.data)
                {
                    r.Time = RecordTime(r.Time);
                    RedEnvelopeReceiveRecords.Add(r);
                }
            }
            // Example with a page size of 20: 20 rows sends ScrollLoadDone, and 7 rows disables
            // loading. A null result or null data makes the lifted comparison false, so
            // ScrollLoadDone is sent.
            NotifyRedEnvelopeRecords(result?.data?.Count < RecordsPageSize ? MessengerTypeEnum.DisableRedEnvelopeReceiveRecordsScrollLoad : MessengerTypeEnum.RedEnvelopeReceiveRecordsScrollLoadDone);
        }

        /// <summary>
        /// 下一页发送记录（同上）
        /// </summary>
        public async Task LoadRedEnvelopeSendRecordsAsync()
        {
            // The same pause, load and notify sequence as the received records, run against the
            // sent-records endpoint and index.
            NotifyRedEnvelopeRecords(MessengerTypeEnum.PauseRedEnvelopeSendRecordsScrollChangedEvent);
            var result = await _chatBoxService.RequestRedEnvelopeSendRecords(new RequestRedEnvelopeSendRecordsModel { pageIndex = $"{sendRecordsPageIndex}", pageSize = $"{RecordsPageSize}" });
            if (IsOk(result))
            {
                sendRecordsPageIndex++;
                foreach (var r in result.data)
                {
                    r.SendTime = RecordTime(r.SendTime);
                    RedEnvelopeSendRecords.Add(r);
                }
            }
            // The same rule as for received records: fewer than 20 rows stops scroll loading, and
            // a null result leaves it enabled.
            NotifyRedEnvelopeRecords(result?.data?.Count < RecordsPageSize ? MessengerTypeEnum.DisableRedEnvelopeSendRecordsScrollLoad : MessengerTypeEnum.RedEnvelopeSendRecordsScrollLoadDone);
        }
        #endregion

        #region 机器人定时任务
        /// <summary>
        /// 默认定时任务表达式
        /// </summary>
        const string defaultCrontabExpression = "0 0 * * * ?";
        #endregion

        /// <summary>
        /// Set by the view. Every use is null-conditional, so the view model still works before it
        /// is attached.
        /// </summary>
        public MiriNo.Helpers.ListViewScrollBehavior ScrollBehavior { get; set; }

        public ConsecutiveOfflineFriendsVM ConsecutiveOfflineFriendsVM { get; set; }

        #region 构造与释放
        /// <summary>
        /// Resolves every service, collapses the edit buttons and the @ list, and creates the GIF,
        /// emoji and user-detail pages. The GIF and emoji view models get a back reference to this
        /// view model. It then registers for incoming messages and leave-group events.
        /// </summary>
        public ChatBoxVM(IServiceProvider provider)
        {
            _provider = provider;
            _chatBoxService = provider.GetRequiredService<ChatBoxService>();
            _userInfoDetailService = provider.GetRequiredService<UserInfoDetailService>();
            _contentDialogService = provider.GetRequiredService<IContentDialogService>();
            _welleTecManager = provider.GetRequiredService<ShiKuManager>();
            _friendRepo = provider.GetRequiredService<IFriendRepo>();
            _roomMemberRepo = provider.GetRequiredService<IRoomMemberRepo>();
            _avatarService = provider.GetRequiredService<AvatarService>();
            _downMsgRecord = provider.GetRequiredService<DownMsgRecord>();
            _downloadService = provider.GetService<IDownloadService>();
            _mapper = provider.GetRequiredService<IMapper>();
            _logger = provider.GetRequiredService<ILogger<ChatBoxVM>>();
            _snackbarService = provider.GetRequiredService<ISnackbarService>();
            // An initial token source is needed because LoadChat cancels the current one before
            // replacing it.
            _cts = new CancellationTokenSource();

            // Chained assignment: all four Visibility properties start collapsed.
            IsShowAtMembers = IsShowRemarkNameEdit = IsShowDescribeEdit = IsShowRemarkEdit = Visibility.Collapsed;
            // The cast assumes the page's DataContext is a GifSelectionVM and throws
            // InvalidCastException otherwise. The emoji page below relies on the same assumption.
            GifSelectionPage = provider.GetRequiredService<GifSelectionPage>();
            ((GifSelectionVM)GifSelectionPage.DataContext).ChatBoxVM = this;
            EmojiSelectionPage = provider.GetRequiredService<EmojiSelectionPage>();
            ((EmojiSelectionVM)EmojiSelectionPage.DataContext).ChatBoxVM = this;
            UserInfoDetailPage = provider.GetRequiredService<UserInfoDetailPage>();

            // Registration uses weak references, so the messenger does not keep this view model
            // alive. Every received message goes to OnReceive, which filters by the open chat.
            WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, MessageEntity>>(this, (r, m) =>
            {
                if (m.Type == MessengerTypeEnum.ReceiveMessage) OnReceive(m.Value);
            });
            // 退出或解散了当前的群：关闭聊天
            WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, Friend>>(this, (r, m) =>
            {
                // Setting SelectedFriend to null runs LoadChat, which clears the messages and
                // disables input. RemoveGroup sends this same message.
                if (m.Type == MessengerTypeEnum.LeaveGroup && m.Value.UserId == SelectedFriend?.UserId) SelectedFriend = null;
            });
        }

        public void Dispose()
        {
            // Unregisters all handlers, then cancels the current token so any pending load drops
            // its results.
            WeakReferenceMessenger.Default.UnregisterAll(this);
            _cts.Cancel();
        }
        #endregion

        #region 聊天
        /// <summary>
        /// 聊天记录（旧的在前）
        /// </summary>
        [ObservableProperty]
        ObservableCollection<Message> messages = [];

        /// <summary>
        /// 右键菜单所操作的消息
        /// </summary>
        [ObservableProperty]
        Message selectedMessage;

        /// <summary>
        /// 合并转发的聊天记录
        /// </summary>
        [ObservableProperty]
        List<Message> combinedMessages;

        /// <summary>
        /// 好友在线状态
        /// </summary>
        [ObservableProperty]
        string onlineText;

        /// <summary>
        /// 好友备注名、描述，我的备注
        /// </summary>
        [ObservableProperty]
        string remarkName;

        /// <summary>
        /// Friend description, loaded from the local friend record in LoadChat.
        /// </summary>
        [ObservableProperty]
        string describe;

        /// <summary>
        /// My own remark on this user, which exists only on the server and is fetched in LoadChat.
        /// </summary>
        [ObservableProperty]
        string remark;

        /// <summary>
        /// 要关联的产品账号
        /// </summary>
        [ObservableProperty]
        string productAccount;

        /// <summary>
        /// 已选未发的图片
        /// </summary>
        readonly List<string> _selectedImages = [];

        /// <summary>
        /// Read from the local friend's Nodisturb flag when the chat opens, and flipped by Mute
        /// only after the server accepts.
        /// </summary>
        bool _isMuted;

        /// <summary>
        /// Example: three selected images give "已选 3 张图片".
        /// </summary>
        public string SelectedImagesTitle => $"已选 {SelectedImagesCnt} 张图片";

        public string SelectedVideosTitle => $"已选 {SelectedVideosCnt} 个视频";

        /// <summary>
        /// The generated setter fires this only when the value actually changes, so picking the
        /// chat that is already open does not reload it.
        /// </summary>
        partial void OnSelectedFriendChanged(Friend value) => LoadChat();

        /// <summary>
        /// 打开聊天：读第一页记录，清未读，读置顶/免打扰/备注；群聊另取公告、成员与我的角色，单聊取在线状态与我的备注
        /// </summary>
        async void LoadChat()
        {
            // LoadChat is async void, so exceptions are caught and logged here instead of reaching
            // the dispatcher.
            try
            {
                // Cancels the previous chat's token first, so its pending requests drop their
                // results instead of writing into the new chat.
                _cts.Cancel();
                _cts = new CancellationTokenSource();
                var token = _cts.Token;
                // Clearing both guards lets the first page of the new chat load even if a page of
                // the old chat is still in flight.
                _isLoading = IsDisableScrollLoad = false;
                _pageIndex = 0;
                Messages.Clear();
                ReplyMessage = null;
                NoticeMarquee = OnlineText = Remark = null;
                GroupMembers = null;
                // Input is enabled whenever a chat is open. LoadGroupAsync may disable it again
                // for banned members.
                IsEnableInput = SelectedFriend != null;
                // 正在聊天的对象（其消息不计未读）随打开的聊天改变，关闭时清空
                Applicate.ChatJid = SelectedFriend?.UserId;
                // A null chat stops here, after the view has been cleared.
                if (SelectedFriend == null) return;
                var id = SelectedFriend.UserId;
                // The first history page loads before the local friend record is read.
                await LoadMoreMessagesAsync();
                var friend = _friendRepo.GetByUserId(id);
                // Nodisturb == 1 means muted.
                _isMuted = friend?.Nodisturb == 1;
                // A TopTime of 0 means the chat is not pinned.
                TopChatText = SelectedFriend.TopTime == 0 ? "置顶聊天" : "取消置顶";
                MuteText = _isMuted ? "取消免打扰" : "消息免打扰";
                RemarkName = friend?.RemarkName;
                Describe = friend?.Describe;
                // Unread messages are cleared by rewriting the last-content row with 0 in the
                // count argument, keeping the content, prefix and time. The chat list is refreshed
                // only when there was something to clear.
                if (friend?.MsgNum > 0)
                {
                    _friendRepo.UpdateLastContent(friend.Content, friend.lastContentPrefix, friend.LastMsgTime, 0, id);
                    RefreshChatList();
                }
                // Groups load room data and stop here. Only single chats go on to the online and
                // remark requests.
                if (SelectedFriend.IsGroup == 1)
                {
                    await LoadGroupAsync(id, token);
                    return;
                }
                // Token checks after each await stop a late reply for a previous chat from
                // overwriting this one. A data value of 1 means online.
                var online = await _chatBoxService.RequestUserOnline(new RequestUserOnlineModel { userId = id });
                if (!token.IsCancellationRequested) OnlineText = online?.data == 1 ? "在线" : "离线";
                var user = await _userInfoDetailService.RequestUser(new RequestUserModel { userId = id });
                if (!token.IsCancellationRequested) Remark = user?.data?.remark;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "LoadChat");
            }
        }

        /// <summary>
        /// 群聊：公告滚动条、@成员列表（存入本地群成员）、我在群中的角色
        /// </summary>
        async Task LoadGroupAsync(string roomId, CancellationToken token)
        {
            // Both requests finish before the single check, so a switched chat or a failed request
            // leaves everything untouched.
            var room = await _chatBoxService.RequestGetRoom(new RequestGetRoomModel { roomId = roomId });
            var members = await _chatBoxService.RequestRoomMember(new RequestRoomMemberModel { roomId = roomId });
            if (token.IsCancellationRequested || !IsOk(room) || !IsOk(members)) return;
            NoticeMarquee = room.data?.notice?.text;
            // Members are cached locally with their roles, because GetRoomMember below looks up my
            // role in that store.
            foreach (var m in members.data)
                _roomMemberRepo.InsertOrUpdate(new RoomMemberEntity { RoomId = roomId, UserId = m.UserId, NickName = m.NickName, Role = m.Role });
            GroupMembers = new(members.data);
            // If my own member record is not found, the role falls back to Member.
            Role = (RoomMemberRoleEnum)(_chatBoxService.GetRoomMember(new RoomMemberEntity { RoomId = roomId, UserId = Applicate.MyAccount.userId })?.Role ?? (int)RoomMemberRoleEnum.Member);
            // LoadGroupManage sets IsBannedAllChecked, which the ban check on the following line
            // relies on.
            LoadGroupManage(room.data);
            // 普通成员在自己被禁言或全员禁言期间不能发言
            if (!IsGroupManager && (IsBannedAllChecked || Me?.IsBanned == true)) IsEnableInput = false;
        }

        /// <summary>
        /// 加载更早的一页记录（打开时，以及列表滚到顶部时由 ScrollBehavior 调用）
        /// </summary>
        public async Task LoadMoreMessagesAsync()
        {
            // The chat and token are captured before the first await, so the results are tied to
            // the chat that requested them.
            var friend = SelectedFriend;
            var token = _cts.Token;
            // Ignored while a load is running, after a short page, or with no chat open.
            if (_isLoading || IsDisableScrollLoad || friend == null) return;
            _isLoading = IsLoading = true;
            try
            {
                // The local read runs on a worker thread to keep the UI responsive. A null result
                // counts as an empty page.
                var list = await Task.Run(() => _chatBoxService.LoadRecordMsg(new MessageEntity { FromId = friend.UserId }, _pageIndex + 1, LoadCnt)) ?? [];
                // A cancelled load returns here, but the finally block below still clears the
                // loading flags.
                if (token.IsCancellationRequested) return;
                _pageIndex++;
                // Example: a page of 10 keeps scroll loading on, and a page of 7 turns it off
                // until the next chat opens.
                IsDisableScrollLoad = list.Count < LoadCnt;
                // The message that was on top before this page, remembered so the view stays on it
                // after inserting above.
                var top = Messages.FirstOrDefault();
                // 打开后新收发的消息使页往后移，已显示的不再插入
                foreach (var e in list.Where(e => Messages.All(m => m.MessageId != e.messageId))) Messages.Insert(0, ToMessage(e));
                // On the first page there was no top message, so the view scrolls to the newest
                // one instead.
                ScrollToMessage = top ?? Messages.LastOrDefault();
                if (ScrollToMessage != null) ScrollBehavior?.ScrollTo(ScrollToMessage);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "LoadMoreMessages");
            }
            finally
            {
                _isLoading = IsLoading = false;
            }
        }

        /// <summary>
        /// Maps a stored entity to a display message, then lets the service process it for image
        /// existence. PreviewImage later reads IsFileExist from the result.
        /// </summary>
        Message ToMessage(MessageEntity entity)
        {
            var message = _mapper.Map<Message>(entity);
            _chatBoxService.ProcessImageExist(message);
            return message;
        }

        /// <summary>
        /// Adds a message at the end, which is the newest position, and scrolls it into view.
        /// </summary>
        void Append(MessageEntity entity)
        {
            var message = ToMessage(entity);
            Messages.Add(message);
            ScrollBehavior?.ScrollTo(message);
        }

        /// <summary>
        /// 消息改为提示（换一个对象，列表才会重绘）
        /// </summary>
        void ToTip(Message message, string text) => Messages[Messages.IndexOf(message)] =
            new Message { MessageId = message.MessageId, FromUserName = message.FromUserName, Type = kWCMessageType.Remind, Content = text };

        /// <summary>
        /// 本地库中的原消息（显示用的 Message 的 Content 已被转换器改写）
        /// </summary>
        MessageEntity GetEntity(Message message) =>
            _chatBoxService.GetMessageEntity(new MessageEntity { messageId = message.MessageId, FromId = SelectedFriend.UserId });

        /// <summary>
        /// 收到消息：属于当前聊天的显示出来，撤回的改为提示
        /// </summary>
        void OnReceive(MessageEntity msg)
        {
            // Messages for any other chat, or arriving while no chat is open, are ignored here.
            if (msg.FromId != SelectedFriend?.UserId) return;
            // For a withdrawal, the content is the id of the recalled message, and a displayed
            // copy becomes a tip. Any other type is appended only when its numeric value is
            // between 1 and 99.
            if (msg.type == kWCMessageType.Withdraw)
            {
                if (Messages.FirstOrDefault(m => m.MessageId == msg.content) is { } recalled)
                    ToTip(recalled, $"{msg.fromUserName} 撤回了一条消息");
            }
            else if ((int)msg.type is > 0 and < 100) Append(msg);
        }

        /// <summary>
        /// 发出一条消息，发给当前聊天对象的同时显示（objectId：入群邀请确认的对象）
        /// </summary>
        async Task<MessageEntity> Send(kWCMessageType type, string content, Friend to = null, string fileName = null, string objectId = null)
        {
            // In multi-send mode the message goes to the multi-send targets and the return value
            // is null.
            if (IsMultiSend) return await MultiSend(type, content);
            // The default recipient is the open chat. Forward passes explicit recipients instead.
            to ??= SelectedFriend;
            var entity = await _welleTecManager.SendMessage(new MessageEntity { type = type, content = content, fileName = fileName, objectId = objectId, toUserId = to.UserId, toUserName = to.NickName, isGroup = to.IsGroup });
            // A message is shown only when it went to the open chat. Withdrawals are never
            // appended; Recall turns the original message into a tip instead.
            if (to.UserId == SelectedFriend?.UserId && type != kWCMessageType.Withdraw) Append(entity);
            RefreshChatList();
            return entity;
        }

        /// <summary>
        /// Asks the chat list to reload. It is sent after sends, unread clears, renames, pins and
        /// group removals.
        /// </summary>
        void RefreshChatList() => WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum>(MessengerTypeEnum.RefreshChatList));

        /// <summary>
        /// 请求成功返回 true，失败时提示
        /// </summary>
        bool IsOk(ApiResponse response) => _snackbarService.IsOk(response);

        /// <summary>
        /// Shows a warning through the snackbar service.
        /// </summary>
        void Warn(string msg) => _snackbarService.Warn(msg);

        /// <summary>
        /// 发送输入框文本（有回复对象时引用它）
        /// </summary>
        [RelayCommand]
        async Task SendText()
        {
            // Blank or whitespace-only text is not sent.
            if (string.IsNullOrWhiteSpace(InputBoxText)) return;
            // Text and reply target are captured and cleared before awaiting, so a second press
            // during the send finds an empty box.
            var text = InputBoxText;
            var reply = ReplyMessage;
            InputBoxText = string.Empty;
            ReplyMessage = null;
            // Example reply: quoting "A" who wrote "hi" and typing "ok" sends "「A：hi」\nok" as a
            // Reply message.
            if (reply == null) await Send(kWCMessageType.Text, text);
            else await Send(kWCMessageType.Reply, $"「{reply.FromUserName}：{reply.Content}」\n{text}");
        }

        /// <summary>
        /// Copies the context-menu selection into the reply banner.
        /// </summary>
        [RelayCommand]
        void Reply() => ReplyMessage = SelectedMessage;

        [RelayCommand]
        void CancelReply() => ReplyMessage = null;

        /// <summary>
        /// 输入 @ 后按其后的文字筛选群成员
        /// </summary>
        partial void OnInputBoxTextChanged(string value)
        {
            // Example: "hi @zh" gives the key "zh". With no @ or no members loaded, the key is a
            // single space, which matches nobody.
            var at = value?.LastIndexOf('@') ?? -1;
            var key = at < 0 || GroupMembers == null ? " " : value[(at + 1)..];
            // A key containing a space, as in "@zh ang", hides the list. A bare "@" gives an empty
            // key, which matches every member except me.
            FilterAtMembers = new(GroupMembers?.Where(m => !key.Contains(' ') && m.UserId != Applicate.MyAccount.userId && (m.ShowName ?? "").Contains(key)) ?? []);
            IsShowAtMembers = FilterAtMembers.Count > 0 ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>
        /// 选中要 @ 的成员：补全名字
        /// </summary>
        partial void OnAtMemberChanged(RoomMember value)
        {
            // Resetting AtMember to null calls this handler again, and the null check ends that
            // call.
            if (value == null) return;
            // Replaces everything from the last @ with "@Name ". Example: "hi @zh" with Zhang
            // chosen becomes "hi @Zhang ". The trailing space hides the list when the text-changed
            // handler runs.
            InputBoxText = InputBoxText[..InputBoxText.LastIndexOf('@')] + "@" + value.ShowName + " ";
            AtMember = null;
        }

        public void AddEmojiToInputBox(EmojiFile emoji)
        {
            // Example: an emoji file "smile.png" inserts "[smile]" at the end of the text.
            InputBoxText += $"[{Path.GetFileNameWithoutExtension(emoji.FilePath)}]";
            IsEmojiFlyoutOpen = false;
        }

        /// <summary>
        /// 发送动图（调用方不等待，异常在此记录）
        /// </summary>
        public async void SendGif(GifFile gifFile)
        {
            // SendGif is async void, so any failure is logged here instead of propagating.
            try
            {
                IsGifFlyoutOpen = false;
                await Send(kWCMessageType.Gif, gifFile.FileName);
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "SendGif");
            }
        }

        /// <summary>
        /// 选择图片和视频，确认后再发送
        /// </summary>
        [RelayCommand]
        void PickMedia()
        {
            // Multi-select with a combined image and video filter. Cancelling the dialog leaves
            // the current selection unchanged.
            var dialog = new OpenFileDialog { Multiselect = true, Filter = "图片和视频|*.png;*.jpg;*.jpeg;*.bmp;*.gif;*.mp4;*.avi;*.mov;*.wmv" };
            if (dialog.ShowDialog() != true) return;
            // The extension is lowercased before matching, so ".MP4" counts as video. Anything
            // outside the four video extensions is treated as an image.
            foreach (var file in dialog.FileNames)
                if (new[] { ".mp4", ".avi", ".mov", ".wmv" }.Contains(Path.GetExtension(file).ToLower())) SelectedVideos.Add(file);
                else _selectedImages.Add(file);
            UpdateSelectedCnt();
        }

        [RelayCommand]
        void CancelMedia()
        {
            // Drops both pending lists and hides the send button.
            _selectedImages.Clear();
            SelectedVideos.Clear();
            UpdateSelectedCnt();
        }

        /// <summary>
        /// Recomputes both counts and whether the send button is shown, after every pick, cancel or
        /// send.
        /// </summary>
        void UpdateSelectedCnt()
        {
            SelectedImagesCnt = _selectedImages.Count;
            SelectedVideosCnt = SelectedVideos.Count;
            IsShowSendImageBtn = SelectedImagesCnt + SelectedVideosCnt > 0;
        }

        [RelayCommand]
        async Task SendMedia()
        {
            // The pending list is copied before CancelMedia clears it, with images first and then
            // videos.
            var files = _selectedImages.Select(f => (kWCMessageType.Image, f)).Concat(SelectedVideos.Select(f => (kWCMessageType.Video, f))).ToList();
            CancelMedia();
            // Files upload and send one at a time, in order. A failed upload is reported and
            // skipped.
            foreach (var (type, file) in files) await SendFile(type, file);
        }

        [RelayCommand]
        async Task PickFile()
        {
            // A single file sent as a File message. Cancelling the dialog sends nothing.
            var dialog = new OpenFileDialog();
            if (dialog.ShowDialog() == true) await SendFile(kWCMessageType.File, dialog.FileName);
        }

        /// <summary>
        /// 上传后发出：content 为文件地址，fileName 为本地路径
        /// </summary>
        async Task SendFile(kWCMessageType type, string path)
        {
            // Only the uploaded URL is sent as content, with the local path as fileName. A failed
            // upload sends nothing.
            var result = await _chatBoxService.UploadFileAsync(path);
            if (IsOk(result)) await Send(type, result.data.url, fileName: path);
        }

        [RelayCommand]
        async Task PreviewImage()
        {
            // Runs only when the selected message is an image.
            if (SelectedMessage is not { Type: kWCMessageType.Image } message) return;
            var entity = GetEntity(message);
            // Shows the local copy when it exists, otherwise the remote URL stored as the content.
            ImageForViewer = message.IsFileExist ? entity.fileName : entity.content;
            await new ImagePreviewContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this }.ShowAsync();
        }

        /// <summary>
        /// 查看合并转发的记录（content 为 MessageEntity 数组的 JSON）
        /// </summary>
        [RelayCommand]
        async Task ShowCombinedMessage()
        {
            // Runs only when the selected message is a merged-history message.
            if (SelectedMessage is not { Type: kWCMessageType.History } message) return;
            // Deserializes the stored entity's content, not the rewritten display text, and maps
            // each entry for display.
            CombinedMessages = JsonConvert.DeserializeObject<List<MessageEntity>>(GetEntity(message).content).Select(ToMessage).ToList();
            await new CombinedMessageContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this }.ShowAsync();
        }

        /// <summary>
        /// 逐条转发给选中的好友和群
        /// </summary>
        [RelayCommand]
        async Task Forward()
        {
            // Nothing to forward without a selected message.
            if (SelectedMessage == null) return;
            ForwardFromMessage = SelectedMessage;
            // Candidates are all friends and groups. The dialog fills SelectedForwardTo from them.
            AvailableForwardToList = new((await _chatBoxService.GetFriendAndGroupList()).Select(f => _mapper.Map<Friend>(f)));
            SelectedForwardTo = [];
            var dialog = new ForwardContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this };
            if (await dialog.ShowAsync() != ContentDialogResult.Primary) return;
            var entity = GetEntity(ForwardFromMessage);
            // Iterates over a copy and resends the stored type, content and fileName to each
            // target. Only a target that is the open chat gets the message appended.
            foreach (var to in SelectedForwardTo.ToList()) await Send(entity.type, entity.content, to, entity.fileName);
        }

        [RelayCommand]
        void RemoveForwardTo(Friend friend)
        {
            // Tells the view to deselect the friend before removing it from the selected list.
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, Friend>(MessengerTypeEnum.RemoveSelectedForwardTo, friend));
            SelectedForwardTo.Remove(friend);
        }

        /// <summary>
        /// The group id for groups and an empty string for single chats, as the recall, delete and
        /// red-packet requests expect.
        /// </summary>
        string RoomJid => SelectedFriend.IsGroup == 1 ? SelectedFriend.UserId : string.Empty;

        /// <summary>
        /// 撤回我发的消息：服务器、对方（撤回消息）、本地
        /// </summary>
        [RelayCommand]
        async Task Recall()
        {
            // Only my own messages can be recalled.
            if (SelectedMessage is not { } message || message.FromUserId != Applicate.MyAccount.userId) return;
            // The server recall has to succeed. After that the peer gets a Withdraw message, the
            // local record becomes a tip, and the list shows the tip.
            if (!IsOk(await _chatBoxService.RequestRecallMessage(new RequestRecallMessageModel { type = "1", delete = "1", messageId = message.MessageId, roomJid = RoomJid }))) return;
            await Send(kWCMessageType.Withdraw, message.MessageId);
            _chatBoxService.UpdateChangeTip(new MessageEntity { messageId = message.MessageId, FromId = SelectedFriend.UserId, content = "你撤回了一条消息" });
            ToTip(message, "你撤回了一条消息");
        }

        [RelayCommand]
        async Task DeleteMessage()
        {
            // Deletes on the server first. Only after success is the message removed from local
            // storage and the list.
            if (SelectedMessage is not { } message) return;
            if (!IsOk(await _chatBoxService.RequestDeleteMessage(new RequestDeleteMessageModel { type = "2", delete = "2", messageId = message.MessageId, roomJid = RoomJid }))) return;
            _chatBoxService.DeleteMessageByMessageId(new MessageEntity { messageId = message.MessageId, FromId = SelectedFriend.UserId });
            Messages.Remove(message);
        }

        /// <summary>
        /// 清空本聊天的记录
        /// </summary>
        [RelayCommand]
        async Task ClearMessages()
        {
            // Type "1" is sent for groups and "2" for single chats. The local history, the
            // clear-state flag and the last content are cleared after the request.
            var id = SelectedFriend.UserId;
            await _chatBoxService.RequestClearMessage(new RequestClearMessageModel { type = SelectedFriend.IsGroup == 1 ? "1" : "2", toUesrId = id });
            _chatBoxService.DeleteMessageByUserId(id);
            _chatBoxService.UpdateClearMessageState(id, 1);
            _chatBoxService.ClearLastContentByUserId(id);
            Messages.Clear();
            RefreshChatList();
        }

        /// <summary>
        /// 置顶（type 1）或免打扰（type 2）的开关写到服务器
        /// </summary>
        async Task<bool> SetChatSetting(int type, bool on) =>
            IsOk(await _chatBoxService.RequestFriendSettings(new RequestFriendSettingsModel { type = type, offlineNoPushMsg = on ? 1 : 0, friend = SelectedFriend }));

        [RelayCommand]
        async Task TopChat()
        {
            // A TopTime of 0 means not pinned, so this call pins. Otherwise it unpins.
            var top = SelectedFriend.TopTime == 0;
            if (!await SetChatSetting(1, top)) return;
            // A pinned chat stores the current time in seconds. Unpinning stores 0.
            SelectedFriend.TopTime = top ? TimeHelper.CurrentTimeMillis() / 1000 : 0;
            _friendRepo.UpdateTopTime(SelectedFriend.UserId, SelectedFriend.TopTime);
            TopChatText = top ? "取消置顶" : "置顶聊天";
            RefreshChatList();
        }

        [RelayCommand]
        async Task Mute()
        {
            // The local flag flips only after the server accepts the change.
            if (!await SetChatSetting(2, !_isMuted)) return;
            _isMuted = !_isMuted;
            _friendRepo.UpdateNodisturb(SelectedFriend.UserId, _isMuted ? 1 : 0);
            MuteText = _isMuted ? "取消免打扰" : "消息免打扰";
        }

        [RelayCommand]
        void EditRemarkName()
        {
            // Remembers the current name so that CancelRemarkName can restore it.
            _tempRemarkName = RemarkName;
            IsRemarkNameEnabled = true;
            IsShowRemarkNameEdit = Visibility.Visible;
        }

        [RelayCommand]
        void CancelRemarkName()
        {
            // Restores the snapshot and locks the box again.
            RemarkName = _tempRemarkName;
            IsRemarkNameEnabled = false;
            IsShowRemarkNameEdit = Visibility.Collapsed;
        }

        /// <summary>
        /// 保存好友备注名，并通知群发页
        /// </summary>
        [RelayCommand]
        async Task SaveRemarkName()
        {
            // A null remark name is sent as an empty string. Local storage, SelectedFriend and
            // other listeners are updated only on success.
            if (!IsOk(await _chatBoxService.RequestUpdateRemarkName(new RequestUpdateRemarkNameModel { toUserId = SelectedFriend.UserId, remarkName = RemarkName ?? string.Empty }))) return;
            _chatBoxService.UpdateRemarkName(SelectedFriend.UserId, RemarkName);
            SelectedFriend.RemarkName = RemarkName;
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, Friend>(MessengerTypeEnum.UpdateFriendRemarkName, SelectedFriend));
            IsRemarkNameEnabled = false;
            IsShowRemarkNameEdit = Visibility.Collapsed;
            RefreshChatList();
        }

        [RelayCommand]
        void EditDescribe()
        {
            // Remembers the description so that CancelDescribe can restore it.
            _tempDescribe = Describe;
            IsDescribeEnabled = true;
            IsShowDescribeEdit = Visibility.Visible;
        }

        [RelayCommand]
        void CancelDescribe()
        {
            // Restores the snapshot and locks the box again.
            Describe = _tempDescribe;
            IsDescribeEnabled = false;
            IsShowDescribeEdit = Visibility.Collapsed;
        }

        [RelayCommand]
        async Task SaveDescribe()
        {
            // Uses the remark-name endpoint but fills only describe. A null value is sent as an
            // empty string.
            if (!IsOk(await _chatBoxService.RequestUpdateRemarkName(new RequestUpdateRemarkNameModel { toUserId = SelectedFriend.UserId, describe = Describe ?? string.Empty }))) return;
            _chatBoxService.UpdateDescribe(SelectedFriend.UserId, Describe);
            IsDescribeEnabled = false;
            IsShowDescribeEdit = Visibility.Collapsed;
        }

        [RelayCommand]
        void EditRemark()
        {
            // Remembers my remark so that CancelRemark can restore it.
            _tempRemark = Remark;
            IsRemarkEnabled = true;
            IsShowRemarkEdit = Visibility.Visible;
        }

        [RelayCommand]
        void CancelRemark()
        {
            // Restores the snapshot and locks the box again.
            Remark = _tempRemark;
            IsRemarkEnabled = false;
            IsShowRemarkEdit = Visibility.Collapsed;
        }

        /// <summary>
        /// 保存我的备注（只在服务器）
        /// </summary>
        [RelayCommand]
        async Task SaveRemark()
        {
            // Saved on the server only. No local record is written.
            if (!IsOk(await _chatBoxService.RequestUpdateRemark(new RequestUpdateRemarkModel { toUserId = SelectedFriend.UserId, remark = Remark ?? string.Empty }))) return;
            IsRemarkEnabled = false;
            IsShowRemarkEdit = Visibility.Collapsed;
        }

        /// <summary>
        /// 给好友关联所选产品的账号
        /// </summary>
        [RelayCommand]
        async Task SetProductAccount()
        {
            // The account box is cleared only on success, so a failed attempt keeps what was
            // typed.
            if (IsOk(await _chatBoxService.RequestSetUserProductAccount(new RequestSetUserProductAccountModel { toUserId = SelectedFriend.UserId, productName = SelectedSetProduct, account = ProductAccount })))
                ProductAccount = string.Empty;
        }

        /// <summary>
        /// Opens the detail flyout for the open chat's user or group id.
        /// </summary>
        [RelayCommand]
        void ShowUserInfo() => OpenUserInfo(SelectedFriend.UserId);

        /// <summary>
        /// 在用户详情弹窗中查看该用户（聊天对象、群成员）
        /// </summary>
        void OpenUserInfo(string userId)
        {
            // The detail page loads the user on receiving FriendDetailData with the id.
            IsUserInfoDetailFlyoutOpen = true;
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, string>(MessengerTypeEnum.FriendDetailData, userId));
        }
        #endregion 聊天

        #region 群发
        /// <summary>
        /// 群发页的输入框没有聊天对象，始终可用
        /// </summary>
        partial void OnIsMultiSendChanged(bool value) => IsEnableInput = value;

        /// <summary>
        /// 群发给群发页选中的好友与群（没有选中的不发），成功后显示群发记录角标
        /// </summary>
        async Task<MessageEntity> MultiSend(kWCMessageType type, string content)
        {
            // Selections are read from the MultiSendVM that the provider returns.
            var multiSendVM = _provider.GetRequiredService<MultiSendVM>();
            var friends = multiSendVM.GetSelectedFriends();
            var groups = multiSendVM.GetSelectedGroups();
            // With no targets, nothing is sent. For text, the content goes back into the input box
            // that SendText already cleared.
            if (friends.Count + groups.Count == 0)
            {
                Warn("请选择群发对象");
                // 没发出的文字放回输入框
                if (type == kWCMessageType.Text) InputBoxText = content;
                return null;
            }
            // Set when at least one of the two requests succeeds.
            var sent = false;
            // Friends are sent in one request and groups in another, and an empty list skips its
            // request.
            foreach (var (list, isGroup) in new[] { (friends, false), (groups, true) })
            {
                if (list.Count == 0) continue;
                // 两个键都给同一串 id，RequestMultiSend 按 isGroup 去掉不用的那个
                var ids = string.Join(",", list.Select(f => f.UserId));
                // Example: friends a and b give ids "a,b" in both keys. The request type is the
                // numeric message type as a string.
                sent |= IsOk(await _chatBoxService.RequestMultiSend(new RequestMultiSendModel { toUserIds = ids, jidArr = ids, content = content, type = ((int)type).ToString(), isGroup = isGroup, taskDay = _taskDay.ToString() }));
            }
            // The badge appears when either request succeeded.
            if (sent) WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum>(MessengerTypeEnum.MultiSendRecordBadge));
            // Callers always receive null from multi-send, because no single message entity
            // exists.
            return null;
        }
        #endregion 群发

        #region 群管理
        /// <summary>
        /// 我是群主或管理员：可改群设置、管理成员与公告
        /// </summary>
        [ObservableProperty]
        bool isGroupManager;

        /// <summary>
        /// 机器人列表中选中的一项（编辑用）
        /// </summary>
        [ObservableProperty]
        RoomRobot selectedRoomRobot;

        /// <summary>
        /// 正在载入群设置：开关的改变不发到服务器
        /// </summary>
        bool _isLoadingRoom;

        /// <summary>
        /// For groups, the chat's UserId is the room id.
        /// </summary>
        string RoomId => SelectedFriend.UserId;

        RoomMember Me => GroupMembers?.FirstOrDefault(m => m.UserId == Applicate.MyAccount.userId);

        /// <summary>
        /// 角色决定能否管理群与切换机器人
        /// </summary>
        partial void OnRoleChanged(RoomMemberRoleEnum value)
        {
            // Owner and Admin count as managers, and only managers get the robot switch.
            IsGroupManager = value is RoomMemberRoleEnum.Owner or RoomMemberRoleEnum.Admin;
            RobotUISwitchStatus = IsGroupManager ? RoomRobotStatusEnum.On : RoomRobotStatusEnum.Off;
        }

        /// <summary>
        /// 群信息填入群设置、名称、描述、公告、我的群昵称与机器人开关
        /// </summary>
        void LoadGroupManage(RequestGetRoomResult room)
        {
            // While this flag is set, the switch change handlers return without calling the
            // server.
            _isLoadingRoom = true;
            IsPublicGroupChecked = room.isLook == 0;
            // Everyone is banned while the room's talkTime lies in the future.
            IsBannedAllChecked = room.talkTime > DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            IsShowReadNumChecked = room.showRead == 1;
            IsGroupInviteConfirmChecked = room.isNeedVerify == 1;
            IsRemoveMemberNoticeChecked = room.isAttritionNotice == 1;
            IsAllowMemberDirectMessageChecked = room.allowSendCard == 1;
            IsAllowMemberInviteFriendChecked = room.allowInviteFriend == 1;
            IsAllowShowGroupMemberChecked = room.showMember == 1;
            IsAllowMemberUploadChecked = room.allowUploadFile == 1;
            IsAllowMemberConferenceChecked = room.allowConference == 1;
            IsAllowMemberCourseChecked = room.allowSpeakCourse == 1;
            IsRobotUISwitchChecked = room.robotStatus == (int)RoomRobotStatusEnum.On;
            // The flag is cleared before the remaining fields, none of which have server-bound
            // change handlers.
            _isLoadingRoom = false;
            // Updating this re-evaluates whether the robot list can open.
            RobotBGSwitchStatus = (RoomRobotStatusEnum)room.robotStatus;
            GroupName = room.name;
            GroupDescription = room.desc;
            // A missing notice list becomes an empty collection.
            GroupNotices = new(room.notices ?? []);
            // My nickname in the group, which stays null until members are loaded.
            GroupNickName = Me?.NickName;
            // Any half-finished edit is discarded when the group is reloaded.
            IsGroupNameEnabled = IsGroupDescriptionEnabled = IsGroupNickNameEnabled = false;
            IsShowGroupNameEdit = IsShowGroupDescriptionEdit = IsShowGroupNickNameEdit = Visibility.Collapsed;
        }

        /// <summary>
        /// 开关改变：发到服务器（值 1 开 0 关），成功后写本地
        /// </summary>
        async void UpdateRoom(bool value, Func<string, Task<ApiResponse>> request, Action<string, int> local = null)
        {
            // Skipped while LoadGroupManage fills the switches.
            if (_isLoadingRoom) return;
            try
            {
                // true becomes "1" and false becomes "0". The local write, when one is given,
                // receives the room id and the same integer.
                var v = value ? 1 : 0;
                if (IsOk(await request(v.ToString()))) local?.Invoke(RoomId, v);
            }
            catch (Exception ex)
            {
                // UpdateRoom is async void, so failures are logged here.
                _logger.LogError(ex, "UpdateRoom");
            }
        }

        /// <summary>
        /// Sends !value, because a checked public switch means isLook 0.
        /// </summary>
        partial void OnIsPublicGroupCheckedChanged(bool value) =>
            UpdateRoom(!value, v => _chatBoxService.RequestPublicGroup(new RequestPublicGroupModel { roomId = RoomId, isLook = v }));

        /// <summary>
        /// 全员禁言：禁言到一年后，取消为 0（服务器不回结果）
        /// </summary>
        partial void OnIsBannedAllCheckedChanged(bool value)
        {
            // The request is discarded, so its result is neither awaited nor checked. Example:
            // turning the ban on sets talkTime to the Unix time one year from now.
            if (!_isLoadingRoom)
                _ = _chatBoxService.RequestBannedAll(new RequestBannedAllModel { roomId = RoomId, talkTime = value ? DateTimeOffset.UtcNow.AddYears(1).ToUnixTimeSeconds().ToString() : "0" });
        }

        /// <summary>
        /// Server first, then the local show-read flag.
        /// </summary>
        partial void OnIsShowReadNumCheckedChanged(bool value) =>
            UpdateRoom(value, v => _chatBoxService.RequestShowReadNum(new RequestShowReadNumModel { roomId = RoomId, showRead = v }), _chatBoxService.UpdateShowRead);

        /// <summary>
        /// Server first, then the local invite-confirm flag.
        /// </summary>
        partial void OnIsGroupInviteConfirmCheckedChanged(bool value) =>
            UpdateRoom(value, v => _chatBoxService.RequestGroupInviteConfirm(new RequestGroupInviteConfirmModel { roomId = RoomId, isNeedVerify = v }), _chatBoxService.UpdateGroupInviteConfirm);

        /// <summary>
        /// No local write is passed, so only the server records this setting.
        /// </summary>
        partial void OnIsRemoveMemberNoticeCheckedChanged(bool value) =>
            UpdateRoom(value, v => _chatBoxService.RequestRemoveMemberNotice(new RequestRemoveMemberNoticeModel { roomId = RoomId, isAttritionNotice = v }));

        /// <summary>
        /// Server first, then the local direct-message flag.
        /// </summary>
        partial void OnIsAllowMemberDirectMessageCheckedChanged(bool value) =>
            UpdateRoom(value, v => _chatBoxService.RequestAllowMemberDirectMessage(new AllowMemberDirectMessageModel { roomId = RoomId, allowSendCard = v }), _chatBoxService.UpdateAllowMemberDirectMessage);

        /// <summary>
        /// Server first, then the local invite-friend flag.
        /// </summary>
        partial void OnIsAllowMemberInviteFriendCheckedChanged(bool value) =>
            UpdateRoom(value, v => _chatBoxService.RequestAllowMemberInviteFriend(new RequestAllowMemberInviteFriendModel { roomId = RoomId, allowInviteFriend = v }), _chatBoxService.UpdateAllowInviteFriend);

        /// <summary>
        /// Server first, then the local show-member flag.
        /// </summary>
        partial void OnIsAllowShowGroupMemberCheckedChanged(bool value) =>
            UpdateRoom(value, v => _chatBoxService.RequestAllowShowGroupMember(new RequestAllowShowGroupMemberModel { roomId = RoomId, showMember = v }), _chatBoxService.UpdateShowMember);

        /// <summary>
        /// Server first, then the local upload flag.
        /// </summary>
        partial void OnIsAllowMemberUploadCheckedChanged(bool value) =>
            UpdateRoom(value, v => _chatBoxService.RequestAllowMemberUpload(new RequestAllowMemberUploadModel { roomId = RoomId, allowUploadFile = v }), _chatBoxService.UpdateAllowMemberUpload);

        /// <summary>
        /// Server first, then the local conference flag.
        /// </summary>
        partial void OnIsAllowMemberConferenceCheckedChanged(bool value) =>
            UpdateRoom(value, v => _chatBoxService.RequestAllowMemberConference(new RequestAllowMemberConferenceModel { roomId = RoomId, allowConference = v }), _chatBoxService.UpdateAllowMemberConference);

        /// <summary>
        /// Server first, then the local course flag.
        /// </summary>
        partial void OnIsAllowMemberCourseCheckedChanged(bool value) =>
            UpdateRoom(value, v => _chatBoxService.RequestAllowMemberCourse(new RequestAllowMemberCourseModel { roomId = RoomId, allowSpeakCourse = v }), _chatBoxService.UpdateAllowMemberCourse);

        /// <summary>
        /// 群管理：先从服务器取最新的群信息
        /// </summary>
        [RelayCommand]
        async Task ShowGroupManagement()
        {
            // Fresh room data refreshes the switches before the dialog opens. A failed request
            // keeps the dialog closed.
            var room = await _chatBoxService.RequestGetRoom(new RequestGetRoomModel { roomId = RoomId });
            if (!IsOk(room)) return;
            LoadGroupManage(room.data);
            await new GroupManagementContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this }.ShowAsync();
        }

        [RelayCommand]
        void EditGroupName()
        {
            // Remembers the name so that CancelGroupName can restore it.
            _tempGroupName = GroupName;
            IsGroupNameEnabled = true;
            IsShowGroupNameEdit = Visibility.Visible;
        }

        [RelayCommand]
        void CancelGroupName()
        {
            // Restores the snapshot and locks the box again.
            GroupName = _tempGroupName;
            IsGroupNameEnabled = false;
            IsShowGroupNameEdit = Visibility.Collapsed;
        }

        /// <summary>
        /// 改群名（不能为空），本地群名与聊天列表随之更新
        /// </summary>
        [RelayCommand]
        async Task SaveGroupName()
        {
            // A blank name stops before any request, through the short-circuit. Local storage and
            // the chat header change only after the server accepts.
            if (string.IsNullOrWhiteSpace(GroupName) || !IsOk(await _chatBoxService.RequestUpdateGroupName(new RequestUpdateGroupNameModel { roomId = RoomId, roomName = GroupName }))) return;
            _chatBoxService.UpdateGroupName(RoomId, GroupName);
            SelectedFriend.NickName = GroupName;
            IsGroupNameEnabled = false;
            IsShowGroupNameEdit = Visibility.Collapsed;
            RefreshChatList();
        }

        [RelayCommand]
        void EditGroupDescription()
        {
            // Remembers the description so that CancelGroupDescription can restore it.
            _tempGroupDescription = GroupDescription;
            IsGroupDescriptionEnabled = true;
            IsShowGroupDescriptionEdit = Visibility.Visible;
        }

        [RelayCommand]
        void CancelGroupDescription()
        {
            // Restores the snapshot and locks the box again.
            GroupDescription = _tempGroupDescription;
            IsGroupDescriptionEnabled = false;
            IsShowGroupDescriptionEdit = Visibility.Collapsed;
        }

        [RelayCommand]
        async Task SaveGroupDescription()
        {
            // A null description is sent as an empty string, and local storage is written only on
            // success.
            if (!IsOk(await _chatBoxService.RequestUpdateGroupDescription(new RequestUpdateGroupDescriptionModel { roomId = RoomId, desc = GroupDescription ?? string.Empty }))) return;
            _chatBoxService.UpdateDescription(RoomId, GroupDescription);
            IsGroupDescriptionEnabled = false;
            IsShowGroupDescriptionEdit = Visibility.Collapsed;
        }

        [RelayCommand]
        void EditGroupNickName()
        {
            // Remembers the nickname so that CancelGroupNickName can restore it.
            _tempGroupNickName = GroupNickName;
            IsGroupNickNameEnabled = true;
            IsShowGroupNickNameEdit = Visibility.Visible;
        }

        [RelayCommand]
        void CancelGroupNickName()
        {
            // Restores the snapshot and locks the box again.
            GroupNickName = _tempGroupNickName;
            IsGroupNickNameEnabled = false;
            IsShowGroupNickNameEdit = Visibility.Collapsed;
        }

        /// <summary>
        /// 改我在本群的昵称（不能为空）
        /// </summary>
        [RelayCommand]
        async Task SaveGroupNickName()
        {
            // Blank nicknames are rejected. On success, local storage and my in-memory member
            // entry both take the new name.
            var me = Applicate.MyAccount.userId;
            if (string.IsNullOrWhiteSpace(GroupNickName) || !IsOk(await _chatBoxService.RequestUpdateGroupNickName(new RequestUpdateGroupNickNameModel { roomId = RoomId, userId = me, nickname = GroupNickName }))) return;
            _chatBoxService.UpdateGroupNickName(new RoomMemberEntity { RoomId = RoomId, UserId = me, NickName = GroupNickName });
            if (Me is { } member) member.NickName = GroupNickName;
            IsGroupNickNameEnabled = false;
            IsShowGroupNickNameEdit = Visibility.Collapsed;
        }

        /// <summary>
        /// 群成员（群主关闭查看时只有群主和管理员能看）；同一个对话框再次打开时清空筛选
        /// </summary>
        [RelayCommand]
        async Task ShowGroupMember()
        {
            // Ordinary members are refused while the group hides its member list.
            if (!IsGroupManager && !IsAllowShowGroupMemberChecked)
            {
                Warn("群主已关闭查看群成员");
                return;
            }
            var members = await _chatBoxService.RequestRoomMember(new RequestRoomMemberModel { roomId = RoomId });
            if (!IsOk(members)) return;
            GroupMembers = new(members.data);
            // The dialog is created once and reused for later openings.
            _groupMemberContentDialog ??= new GroupMemberContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this };
            await _groupMemberContentDialog.ShowAsync();
            // Sent after the dialog closes, so it can reset its filter before the next opening.
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum>(MessengerTypeEnum.CloseGroupMemberContentDialog));
        }

        /// <summary>
        /// 在用户详情弹窗中查看成员（成员菜单、入群邀请菜单）
        /// </summary>
        [RelayCommand]
        void MenuUserInfoDetail(RoomMember member) => OpenUserInfo(member.UserId);

        [RelayCommand]
        async Task MenuTransferGroupOwner(RoomMember member)
        {
            if (!IsOk(await _chatBoxService.RequestTransferGroupOwner(new RequestTransferGroupOwnerModel { roomId = RoomId, toUserId = member.UserId }))) return;
            SetMemberRole(Me, RoomMemberRoleEnum.Member);
            SetMemberRole(member, RoomMemberRoleEnum.Owner);
            // Dropping my role also clears IsGroupManager and the robot switch, through
            // OnRoleChanged.
            Role = RoomMemberRoleEnum.Member;
        }

        /// <summary>
        /// 管理员任免：type 为成员的新角色
        /// </summary>
        [RelayCommand]
        async Task MenuAssignGroupAdmin(RoomMember member)
        {
            // A toggle: an Admin goes back to Member, and anyone else becomes Admin.
            var role = member.Role == (int)RoomMemberRoleEnum.Admin ? RoomMemberRoleEnum.Member : RoomMemberRoleEnum.Admin;
            if (IsOk(await _chatBoxService.RequestAssignGroupAdmin(new RequestAssignGroupAdminModel { roomId = RoomId, touserId = member.UserId, type = ((int)role).ToString() })))
                SetMemberRole(member, role);
        }

        [RelayCommand]
        async Task MenuAssignGroupInvisibleUser(RoomMember member)
        {
            // A toggle: an Invisible member goes back to Member, and anyone else becomes
            // Invisible.
            var role = member.Role == (int)RoomMemberRoleEnum.Invisible ? RoomMemberRoleEnum.Member : RoomMemberRoleEnum.Invisible;
            if (IsOk(await _chatBoxService.RequestAssignGroupInvisibleUser(new RequestAssignGroupInvisibleUserModel { roomId = RoomId, touserId = member.UserId, type = ((int)role).ToString() })))
                SetMemberRole(member, role);
        }

        /// <summary>
        /// 改成员角色：本地群成员表与列表（替换该项以重绘）
        /// </summary>
        void SetMemberRole(RoomMember member, RoomMemberRoleEnum role)
        {
            // Writes the role to the object, then to local storage.
            member.Role = (int)role;
            _chatBoxService.UpdateRole(new RoomMemberEntity { RoomId = RoomId, UserId = member.UserId, NickName = member.NickName, Role = member.Role });
            // Assigning the item to its own index raises a Replace notification, so the list
            // redraws the changed entry.
            GroupMembers[GroupMembers.IndexOf(member)] = member;
        }

        /// <summary>
        /// 禁言该成员（同全员禁言，到一年后），已禁言的取消
        /// </summary>
        [RelayCommand]
        async Task MenuBannedMember(RoomMember member)
        {
            // A banned member is unbanned with talkTime 0. Otherwise the ban runs until one year
            // from now.
            var talkTime = member.IsBanned ? 0 : DateTimeOffset.UtcNow.AddYears(1).ToUnixTimeSeconds();
            if (IsOk(await _chatBoxService.RequestBannedMember(new RequestBannedMemberModel { roomId = RoomId, userId = member.UserId, talkTime = talkTime.ToString() })))
                member.TalkTime = talkTime;
        }

        /// <summary>
        /// 移出成员；开启了退群通知时发群消息
        /// </summary>
        [RelayCommand]
        async Task DeleteGroupMember(RoomMember member)
        {
            // The member leaves the list only after the server accepts. The group is told only
            // when leave notices are on.
            if (!IsOk(await _chatBoxService.RequestDeleteMember(new RequestDeleteMemberModel { roomId = RoomId, userId = member.UserId }))) return;
            GroupMembers.Remove(member);
            if (IsRemoveMemberNoticeChecked) await Send(kWCMessageType.Remind, $"{member.ShowName} 被移出了群聊");
        }

        /// <summary>
        /// 邀请好友（不在群中的）：群主、管理员直接拉入；需确认的群由成员发出邀请，等群主或管理员在该消息上确认
        /// </summary>
        [RelayCommand]
        async Task ShowAddGroupMember()
        {
            // Ordinary members need the group to allow friend invites.
            if (!IsGroupManager && !IsAllowMemberInviteFriendChecked)
            {
                Warn("群主已关闭成员邀请好友");
                return;
            }
            // Ids already in the group are excluded. With members not loaded, no one is excluded.
            var inGroup = GroupMembers?.Select(m => m.UserId).ToHashSet() ?? [];
            AvailableAddFriendList = new(_chatBoxService.GetAllListByGroup().Where(f => !inGroup.Contains(f.UserId)).Select(f => _mapper.Map<Friend>(f)));
            SelectedAddFriends = [];
            var dialog = new AddGroupMemberContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this };
            // Nothing happens on cancel or with an empty selection.
            if (await dialog.ShowAsync() != ContentDialogResult.Primary || SelectedAddFriends.Count == 0) return;
            var invite = SelectedAddFriends.Select(f => new RoomMember { UserId = f.UserId, NickName = f.NickName }).ToList();
            // Managers, or members of a group that needs no confirmation, add people directly.
            if (IsGroupManager || !IsGroupInviteConfirmChecked)
            {
                await InviteAsync(invite);
                return;
            }
            // Otherwise a RoomIsVerify message carries the invite as JSON in objectId, and
            // ShowGroupInvite reads it back later.
            var me = Applicate.MyAccount.nickname;
            await Send(kWCMessageType.RoomIsVerify, $"{me} 想邀请 {string.Join("、", invite.Select(m => m.NickName))} 加入群聊，等待群主确认",
                objectId: JsonConvert.SerializeObject(new GroupInviteMessage { InviterName = me, Members = invite }));
        }

        [RelayCommand]
        void RemoveSelectedAddMember(Friend friend)
        {
            // Tells the view to deselect the friend before removing it from the selected list.
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, Friend>(MessengerTypeEnum.RemoveSelectedAddMember, friend));
            SelectedAddFriends.Remove(friend);
        }

        /// <summary>
        /// 拉人入群，群消息告知（被邀请的人也收到），再刷新成员
        /// </summary>
        async Task InviteAsync(List<RoomMember> invite)
        {
            // Ids are sent comma-joined. The announcement and the member refresh happen only after
            // the server accepts.
            if (!IsOk(await _chatBoxService.RequestUpdateRoomMember(new RequestUpdateRoomMemberModel { roomId = RoomId, text = string.Join(",", invite.Select(m => m.UserId)) }))) return;
            await Send(kWCMessageType.RoomInvite, $"{Applicate.MyAccount.nickname} 邀请 {string.Join("、", invite.Select(m => m.NickName))} 加入了群聊");
            var members = await _chatBoxService.RequestRoomMember(new RequestRoomMemberModel { roomId = RoomId });
            if (IsOk(members)) GroupMembers = new(members.data);
        }

        /// <summary>
        /// 确认入群邀请（消息右键菜单，群主和管理员）
        /// </summary>
        [RelayCommand]
        async Task ShowGroupInvite()
        {
            // Acts only on an invite-confirmation message, and only a manager may confirm.
            if (SelectedMessage is not { Type: kWCMessageType.RoomIsVerify } message) return;
            if (!IsGroupManager)
            {
                Warn("只有群主和管理员可以确认邀请");
                return;
            }
            // Read from the stored entity's objectId, where ShowAddGroupMember put the invite
            // JSON.
            GroupInviteMessage = JsonConvert.DeserializeObject<GroupInviteMessage>(GetEntity(message).objectId);
            var dialog = new GroupInviteContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this };
            if (await dialog.ShowAsync() == ContentDialogResult.Primary) await InviteAsync(GroupInviteMessage.Members);
        }

        /// <summary>
        /// 群公告列表；群主和管理员可从这里发布
        /// </summary>
        [RelayCommand]
        async Task ShowGroupNotice()
        {
            // The dialog always shows freshly fetched notices.
            var room = await _chatBoxService.RequestGetRoom(new RequestGetRoomModel { roomId = RoomId });
            if (!IsOk(room)) return;
            GroupNotices = new(room.data.notices ?? []);
            // Only managers get the publish button.
            var dialog = new GroupNoticeContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this, SecondaryButtonText = IsGroupManager ? "发布公告" : null };
            // Choosing publish chains into the add-notice dialog.
            if (await dialog.ShowAsync() == ContentDialogResult.Secondary) await AddGroupNotice();
        }

        /// <summary>
        /// 发布公告（空的不发），滚动条显示最新公告
        /// </summary>
        [RelayCommand]
        async Task AddGroupNotice()
        {
            // Starts each new notice from an empty box.
            AddGroupNoticeContent = string.Empty;
            var dialog = new AddGroupNoticeContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this };
            // Cancelled or blank notices are not sent.
            if (await dialog.ShowAsync() != ContentDialogResult.Primary || string.IsNullOrWhiteSpace(AddGroupNoticeContent)) return;
            var result = await _chatBoxService.RequestAddGroupNotice(new RequestAddGroupNoticeModel { roomId = RoomId, notice = AddGroupNoticeContent });
            if (!IsOk(result)) return;
            (GroupNotices ??= []).Add(result.data);
            NoticeMarquee = result.data.text;
        }

        [RelayCommand]
        async Task DeleteGroupNotice(GroupNotice notice)
        {
            // After a delete, the marquee falls back to the last remaining notice, or null when
            // none is left.
            if (!IsOk(await _chatBoxService.RequestDeleteGroupNotice(new RequestDeleteGroupNoticeModel { roomId = RoomId, noticeId = notice.id }))) return;
            GroupNotices.Remove(notice);
            NoticeMarquee = GroupNotices.LastOrDefault()?.text;
        }

        /// <summary>
        /// 群二维码：内容为加入本群的地址
        /// </summary>
        [RelayCommand]
        async Task ShowGroupQRCode()
        {
            // The code encodes the API base URL + "room/join?roomId=" + the room id.
            GroupUrl = Applicate.URLDATA.data.apiUrl + "room/join?roomId=" + RoomId;
            var image = new BitmapImage();
            image.BeginInit();
            // OnLoad reads the whole stream at EndInit, so the bitmap is complete before it is
            // shown.
            image.CacheOption = BitmapCacheOption.OnLoad;
            // QR code with error-correction level Q and 8 pixels per module.
            image.StreamSource = new MemoryStream(QRCoder.PngByteQRCodeHelper.GetQRCode(GroupUrl, QRCoder.QRCodeGenerator.ECCLevel.Q, 8));
            image.EndInit();
            GroupQRCode = image;
            await new GroupQRCodeContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this }.ShowAsync();
        }

        /// <summary>
        /// 退群（群主须先转让或解散）；开启了退群通知时其他成员收到群消息
        /// </summary>
        [RelayCommand]
        async Task LeaveGroup()
        {
            // The owner cannot leave. They must transfer ownership or dissolve the group instead.
            if (Role == RoomMemberRoleEnum.Owner)
            {
                Warn("群主请先转让群主或解散群聊");
                return;
            }
            // The group is captured before the awaits, because RemoveGroup closes the chat.
            var group = SelectedFriend;
            // No userId is given in this request, unlike when removing another member.
            if (!IsOk(await _chatBoxService.RequestDeleteMember(new RequestDeleteMemberModel { roomId = group.UserId }))) return;
            if (IsRemoveMemberNoticeChecked) await Send(kWCMessageType.Remind, $"{Applicate.MyAccount.nickname} 退出了群聊");
            // Local cleanup happens only after the server accepts.
            RemoveGroup(group);
        }

        /// <summary>
        /// 解散群（群主）：先告知成员（解散后服务器已无成员可转发），再删除
        /// </summary>
        [RelayCommand]
        async Task DissolveGroup()
        {
            // Only the owner may dissolve the group.
            if (Role != RoomMemberRoleEnum.Owner)
            {
                Warn("只有群主可以解散群聊");
                return;
            }
            var group = SelectedFriend;
            // Sent straight through the manager rather than through Send, so it is neither
            // appended nor routed to multi-send.
            await _welleTecManager.SendMessage(new MessageEntity { type = kWCMessageType.RoomDissolve, content = $"{Applicate.MyAccount.nickname} 解散了群聊", toUserId = group.UserId, toUserName = group.NickName, isGroup = 1 });
            // Local cleanup happens only when the delete succeeds.
            if (IsOk(await _chatBoxService.RequestDeleteRoom(new RequestDeleteRoomModel { roomId = group.UserId }))) RemoveGroup(group);
        }

        /// <summary>
        /// 删除本地的群与聊天记录，通知群发页和聊天列表
        /// </summary>
        void RemoveGroup(Friend group)
        {
            // Removes the group record and its history locally.
            _chatBoxService.DeleteUser(new FriendEntity { UserId = group.UserId });
            _chatBoxService.DeleteMessageByUserId(group.UserId);
            // This view model also receives this message, and its handler clears SelectedFriend
            // when it matches the open chat.
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum, Friend>(MessengerTypeEnum.LeaveGroup, group));
            RefreshChatList();
        }
        #endregion 群管理

        #region 机器人
        /// <summary>
        /// The robot list opens only while the group's robot status is On.
        /// </summary>
        bool CanShowRoomRobot() => RobotBGSwitchStatus == RoomRobotStatusEnum.On;

        /// <summary>
        /// The robot switch can be used only by managers, whose RobotUISwitchStatus is On.
        /// </summary>
        bool CanSwitchRobotUI() => RobotUISwitchStatus == RoomRobotStatusEnum.On;

        /// <summary>
        /// 机器人列表（机器人开启时）；关闭对话框前可添加、编辑所选或删除
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanShowRoomRobot))]
        async Task ShowRoomRobot()
        {
            // Each pass fetches the list afresh, so edits made in the previous pass are shown.
            while (true)
            {
                var list = await _chatBoxService.RequestGetRoomRobotKeyMapList(new RequestGetRoomRobotKeyMapListModel { jid = RoomId, type = string.Empty, status = string.Empty });
                if (!IsOk(list)) return;
                RoomRobotList = new(list.data);
                SelectedRoomRobot = null;
                // Non-managers get no add or edit buttons.
                var dialog = new RoomRobotContentDialog(_contentDialogService.GetDialogHost()) { DataContext = this, PrimaryButtonText = IsGroupManager ? "添加" : null, SecondaryButtonText = IsGroupManager ? "编辑" : null };
                var result = await dialog.ShowAsync();
                // Closing the dialog ends the loop.
                if (result == ContentDialogResult.None) return;
                // Primary adds a robot, and Secondary edits the selection. Secondary with nothing
                // selected just reloads.
                if (result == ContentDialogResult.Primary || SelectedRoomRobot != null)
                    await EditRoomRobot(result == ContentDialogResult.Primary ? null : SelectedRoomRobot);
            }
        }

        /// <summary>
        /// 机器人开关（群主和管理员）
        /// </summary>
        [RelayCommand(CanExecute = nameof(CanSwitchRobotUI))]
        async Task SwitchRobotUI()
        {
            // The checkbox has already been toggled by the user when this runs.
            var status = IsRobotUISwitchChecked ? RoomRobotStatusEnum.On : RoomRobotStatusEnum.Off;
            // On success, the robot list becomes available. On failure, the checkbox reverts.
            if (IsOk(await _chatBoxService.RequestSetRoomRobotSwitch(new RequestSetRoomRobotSwitchModel { roomId = RoomId, status = ((int)status).ToString() })))
                RobotBGSwitchStatus = status;
            else IsRobotUISwitchChecked = !IsRobotUISwitchChecked;
        }

        /// <summary>
        /// 添加（robot 为 null）或修改关键字回复、定时发送；定时的在定时表达式对话框中设置；关键字或内容为空不发
        /// </summary>
        async Task EditRoomRobot(RoomRobot robot)
        {
            // An existing robot's type is stored as a numeric string. A new robot defaults to
            // Keyword.
            SelectedAddRoomRobotType = robot == null ? RoomRobotTypeEnum.Keyword : (RoomRobotTypeEnum)int.Parse(robot.type);
            AddRoomRobotKey = robot?.key;
            AddRoomRobotValue = robot?.value;
            AddRoomRobotRemark = robot?.remark;
            // cronOnly "1" marks the task as run once.
            IsAddRoomRobotExecuteOnce = robot?.cronOnly == "1";
            var host = _contentDialogService.GetDialogHost();
            if (await new AddRoomRobotContentDialog(host) { DataContext = this }.ShowAsync() != ContentDialogResult.Primary) return;
            // Timer robots have their key set through the crontab dialog, seeded with the current
            // key or the default expression.
            if (SelectedAddRoomRobotType == RoomRobotTypeEnum.Timer)
            {
                var crontab = new CrontabConfigContentDialog(host) { Title = "定时表达式", PrimaryButtonText = "确定", CloseButtonText = "取消" };
                crontab.SetExpression(string.IsNullOrWhiteSpace(AddRoomRobotKey) ? defaultCrontabExpression : AddRoomRobotKey);
                if (await crontab.ShowAsync() != ContentDialogResult.Primary) return;
                AddRoomRobotKey = crontab.GetExpression();
            }
            // An empty key or reply aborts without a request.
            if (string.IsNullOrWhiteSpace(AddRoomRobotKey) || string.IsNullOrWhiteSpace(AddRoomRobotValue))
            {
                Warn("关键字和回复内容不能为空");
                return;
            }
            // The type is sent as its numeric value in string form.
            var type = ((int)SelectedAddRoomRobotType).ToString();
            var cronOnly = IsAddRoomRobotExecuteOnce ? "1" : "0";
            // A new robot starts with status "1", and an edit keeps the robot's status. Failures
            // are reported by IsOk, and ShowRoomRobot reloads the list either way.
            IsOk(robot == null
                ? await _chatBoxService.RequestAddRoomRobot(new RequestAddRoomRobotModel { jid = RoomId, key = AddRoomRobotKey, value = AddRoomRobotValue, type = type, status = "1", remark = AddRoomRobotRemark, cronOnly = cronOnly })
                : await _chatBoxService.RequestUpdateRoomRobot(new RequestUpdateRoomRobotModel { jid = RoomId, key = AddRoomRobotKey, value = AddRoomRobotValue, type = type, status = robot.status, remark = AddRoomRobotRemark, cronOnly = cronOnly, id = robot.id }));
        }

        [RelayCommand]
        async Task DeleteRoomRobot(RoomRobot robot)
        {
            // The robot leaves the list only after the server deletes it.
            if (IsOk(await _chatBoxService.RequestDeleteRoomRobot(new RequestDeleteRoomRobotModel { jid = RoomId, id = robot.id, type = robot.type })))
                RoomRobotList.Remove(robot);
        }
        #endregion 机器人
    }
}
