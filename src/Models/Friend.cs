/*
 * Backs one friend or group in the friend and chat lists. Fields marked ObservableProperty become
 * generated properties that raise PropertyChanged. The plain properties (UserId, IsGroup, Status,
 * TopTime, lastContentPrefix) do not notify, so changing them after binding won't refresh the
 * view.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Media.Imaging;

namespace MiriNo.Models
{
    /// <summary>
    /// 好友或群（IsGroup = 1），好友列表与聊天列表中的一项
    /// </summary>
    public partial class Friend : ObservableObject
    {
        public string UserId { get; set; }
        /// <summary>
        /// Changing NickName or RemarkName also raises a change for ShowName; for example, clearing
        /// RemarkName makes the view show NickName.
        /// </summary>
        [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowName))]
        private string nickName;
        [ObservableProperty, NotifyPropertyChangedFor(nameof(ShowName))]
        private string remarkName;
        /// <summary>
        /// 显示名：有备注时为备注，否则为昵称
        /// </summary>
        public string ShowName => string.IsNullOrEmpty(RemarkName) ? NickName : RemarkName;
        public int IsGroup { get; set; }
        public int Status { get; set; }
        public long TopTime { get; set; }
        /// <summary>
        /// 最后一条消息及其前缀（发送者名）
        /// </summary>
        [ObservableProperty]
        private string content;
        public string lastContentPrefix { get; set; }
        [ObservableProperty]
        private double lastMsgTime;
        /// <summary>
        /// 未读消息数
        /// </summary>
        [ObservableProperty]
        private int msgNum;
        /// <summary>
        /// Replacing the BitmapImage refreshes any bound avatar.
        /// </summary>
        [ObservableProperty]
        private BitmapImage avatar;
    }
}
