/*
 * View model for one chat bubble. Content, Type, FileName and IsFileExist raise change
 * notifications, so a bubble redraws in place when any of them changes.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace MiriNo.Models
{
    /// <summary>
    /// 聊天框中显示的一条消息
    /// </summary>
    public partial class Message : ObservableObject
    {
        /// <summary>
        /// Id and sender are plain properties and do not notify.
        /// </summary>
        public string MessageId { get; set; }
        /// <summary>
        /// 发送者
        /// </summary>
        public string FromUserId { get; set; }
        public string FromUserName { get; set; }
        [ObservableProperty]
        private string content;
        [ObservableProperty]
        private kWCMessageType type;
        [ObservableProperty]
        private string fileName;
        /// <summary>
        /// 图片文件是否在本地
        /// </summary>
        [ObservableProperty]
        private bool isFileExist;
    }
}
