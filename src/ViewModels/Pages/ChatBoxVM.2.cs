using CommunityToolkit.Mvvm.ComponentModel;
using MiriNo.Enums;
using MiriNo.Models;
using MiriNo.Views.Pages;
using System.Collections.ObjectModel;
using System.Windows;

namespace MiriNo.ViewModels.Pages;

public partial class ChatBoxVM : ObservableObject, IDisposable
{
    /// <summary>
    /// Adding or removing paths raises collection notifications, and assigning a new collection
    /// raises a property change, so bindings follow either way.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<string> selectedVideos = new ObservableCollection<string>();
    /// <summary>
    /// Each change also raises PropertyChanged for SelectedVideosTitle, so a title derived from
    /// this count refreshes in the view.
    /// </summary>
    [ObservableProperty]
    [NotifyPropertyChangedFor(nameof(SelectedVideosTitle))]
    private int selectedVideosCnt;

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
    /// Defaults to false, so anything bound to it reads input as off until it is set.
    /// </summary>
    [ObservableProperty]
    private bool isEnableInput;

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
    /// Typed as Visibility so the @-member list can bind its Visibility to it directly, with no
    /// bool converter.
    /// </summary>
    [ObservableProperty]
    private Visibility isShowAtMembers;

    [ObservableProperty]
    private RoomMember atMember;

    [ObservableProperty]
    private RoomMemberRoleEnum role;

    [ObservableProperty]
    private bool isPublicGroupChecked;

    /// <summary>
    /// 是否禁止成员发言
    /// </summary>
    [ObservableProperty]
    private bool isBannedAllChecked;

    [ObservableProperty]
    private bool isShowReadNumChecked;

    [ObservableProperty]
    private bool isGroupInviteConfirmChecked;

    [ObservableProperty]
    private bool isRemoveMemberNoticeChecked;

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
    /// Setting this re-queries the CanExecute of ShowRoomRobotCommand, so controls bound to that
    /// command enable or disable as soon as the robot status changes.
    /// </summary>
    [ObservableProperty]
    [NotifyCanExecuteChangedFor(nameof(ShowRoomRobotCommand))]
    private RoomRobotStatusEnum robotBGSwitchStatus;
}
