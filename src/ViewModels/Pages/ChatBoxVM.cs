using AutoMapper;
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using MiriNo.Cache;
using MiriNo.Common;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Repositories;
using MiriNo.Services;
using MiriNo.ViewModels.Windows;
using MiriNo.Views.Pages;
using MiriNo.Views.UserControls;
using Microsoft.Extensions.Logging;
using NAudio.Wave;
using Newtonsoft.Json;
using RestSharp;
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


using static MiriNo.Helpers.RichInputHelper;
using MiriNo.Extentions;
using MiriNo.Services.Interface;
using MiriNo.Requests.Responses;
using Microsoft.Win32;
using MiriNo.Views.Windows;

namespace MiriNo.ViewModels.Pages
{
    public partial class ChatBoxVM : ObservableObject, IDisposable
    {
        #region service
        readonly ChatBoxService _chatBoxService;
        readonly UserInfoDetailService _userInfoDetailService;
        readonly IContentDialogService _contentDialogService;
        readonly WelleTecManager _welleTecManager;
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
        /// Page counter for message loading; each page holds LoadCnt messages.
        /// </summary>
        int _pageIndex;
        /// <summary>
        /// Page size for message loading. With 10, page index 2 covers the 21st to 30th messages in
        /// load order.
        /// </summary>
        const int LoadCnt = 10;

        #endregion loading

        /// <summary>
        /// Each [ObservableProperty] field generates a public PascalCase property that raises
        /// change notification, and bindings use that name. Renaming a field renames the property,
        /// and setters must go through the property rather than the field or no notification is
        /// raised.
        /// </summary>
        [ObservableProperty]
        bool isLoading;

        [ObservableProperty]
        bool isScrollEnabled;

        [ObservableProperty]
        bool isMultiSend;

        [ObservableProperty]
        Friend selectedFriend;

        /// <summary>
        /// Adding or removing paths raises collection notifications, and assigning a new collection
        /// raises a property change, so bindings follow either way.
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
        /// Defaults to false, so anything bound to it reads input as off until it is set.
        /// </summary>
        [ObservableProperty]
        private bool isEnableInput;

        /// <summary>
        /// Typed as Visibility so the @-member list can bind its Visibility to it directly, with no
        /// bool converter.
        /// </summary>
        [ObservableProperty]
        private Visibility isShowAtMembers;

        #region flyout
        /// <summary>
        /// Setting the count also raises a change for SelectedImagesTitle, so that title stays in
        /// step with the count without being set separately.
        /// </summary>
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(SelectedImagesTitle))]
        int selectedImagesCnt;

        [ObservableProperty]
        bool isShowSendImageBtn;

        /// <summary>
        /// As with the image count, a change here also raises a change for SelectedVideosTitle.
        /// </summary>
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
        private bool isUserInfoDetailFlyoutFlyoutOpen = false;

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
        private string imageForViwer;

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

        [ObservableProperty]
        RoomMember atMember;

        [ObservableProperty]
        RoomMemberRoleEnum role;

        [ObservableProperty]
        bool isPublicGroupChecked;

        /// <summary>
        /// 是否禁止成员发言
        /// </summary>
        [ObservableProperty]
        private bool isBannedAllChecked;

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
        private bool isAllowMemeberDirectMessageChecked;

        /// <summary>
        /// 允许成员邀请群内好友加入
        /// </summary>
        [ObservableProperty]
        private bool isAllowMemberInviteFriendChecked;

        /// <summary>
        /// 允许成员查看群成员
        /// </summary>
        [ObservableProperty]
        private bool isAllowShowGroupMamberChecked;

        /// <summary>
        /// A status change makes ShowRoomRobotCommand re-query CanExecute, so controls bound to
        /// that command enable or disable as the status moves.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(ShowRoomRobotCommand))]
        RoomRobotStatusEnum robotBGSwitchStatus;

        /// <summary>
        /// A status change makes SwitchRobotUICommand re-query CanExecute in the same way.
        /// </summary>
        [ObservableProperty]
        [NotifyCanExecuteChangedFor(nameof(SwitchRobotUICommand))]
        RoomRobotStatusEnum robotUISwitchStatus;

        [ObservableProperty]
        bool isAllowMemberUploadChecked;

        [ObservableProperty]
        bool isAllowMamberConferenceChecked;

        [ObservableProperty]
        bool isAllowMemberCourseChecked;

        [ObservableProperty]
        string groupName;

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

        [ObservableProperty]
        string muteText;

        [ObservableProperty]
        string topChatText;

        [ObservableProperty]
        ObservableCollection<GroupNotice> groupNotices;

        [ObservableProperty]
        string addGroupNoticeContent;

        [ObservableProperty]
        string groupUrl;

        [ObservableProperty]
        BitmapImage groupQRCode;

        [ObservableProperty]
        string walletBalance;

        [ObservableProperty]
        bool isRightSideBarChecked;

        [ObservableProperty]
        bool isRightSideBarContentEnabled;

        [ObservableProperty]
        double rightSideBarGridColumnDefinitionMinWidth;

        [ObservableProperty]
        GroupInviteMessage groupInviteMessage;

        [ObservableProperty]
        string selectedSetProduct;

        #region machine
        [ObservableProperty]
        ObservableCollection<RoomRobot> roomRobotList;
        [ObservableProperty]
        bool isRobotUISwitchChecked;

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
        /// This is a plain public field, not an observable property, so a change to it raises no
        /// notification and bindings to it do not refresh.
        /// </summary>
        public int _taskDay;
        #endregion var


        /// <summary>
        /// Plain auto-properties, so they raise no change notification, unlike the generated ones
        /// above.
        /// </summary>
        public bool HasSetSelectedFriendForChatWindow { get; set; }
        public Message ScrollToMessage { get; set; }

        string _tempGroupName;
        string _tempGroupDescription;
        string _tempGroupNickName;
        string _tempRemarkName;
        string _tempDescribe;
        string _tempRemark;


        CancellationTokenSource _cts;
        /// <summary>
        /// Separate from the generated IsLoading property. _isLoading is its own field, so setting
        /// one never changes the other.
        /// </summary>
        bool IsDisableScrollLoad;
        /// <summary>
        /// This field is not the backing field of IsLoading, which is generated from isLoading. The
        /// two flags must be kept in step by hand where both matter.
        /// </summary>
        bool _isLoading;

        ContentDialog _groupMemberContentDialog;





        #region 红包
        /// <summary>
        /// 取消发送红包 true：取消 false：正常执行
        /// </summary>
        bool _isCancelSendRedEnvelope;
        /// <summary>
        /// Dialog references kept on the instance so a later call can reach the same dialog that
        /// was shown.
        /// </summary>
        ContentDialog _sendRedEnvelopeCodeContentDialog;
        ContentDialog _redEnvelopeRecordsContentDialog;
        /// <summary>
        /// Received and sent record lists page independently, each with its own counter.
        /// </summary>
        private int receiveRecordsPageIndex;
        private int sendRecordsPageIndex;
        #endregion

        #region 机器人定时任务
        /// <summary>
        /// 默认定时任务表达式
        /// </summary>
        const string defaultCcrontabExpression = "0 0 * * * ?";
        #endregion

        /// <summary>
        /// Set from outside after construction, so it can be null until assigned.
        /// </summary>
        public MiriNo.Helpers.ListViewScrollBehavior ScrollBehavior { get; set; }

        public ConsecutiveOfflineFriendsVM ConsecutiveOfflineFriendsVM { get; set; }
    }
}
