/*
 * Describes one red envelope as a Packet plus a list of Receiver entries. Each
 * [ObservableProperty] field becomes a generated property that notifies bound views when it is
 * reassigned.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using System.Collections.Generic;

namespace MiriNo.Models
{
    public partial class RedEnvelopeDetail : ObservableObject
    {
        /// <summary>
        /// 红包信息体
        /// </summary>
        [ObservableProperty]
        Packet packet;
        /// <summary>
        /// 红包领取用户列表
        /// </summary>
        [ObservableProperty]
        List<Receiver> list;
    }

    public partial class Packet : ObservableObject
    {
        [ObservableProperty]
        int count;
        [ObservableProperty]
        string greetings;
        [ObservableProperty]
        string id;
        [ObservableProperty]
        double money;
        [ObservableProperty]
        long outTime;
        [ObservableProperty]
        double over;
        /// <summary>
        /// 红包样式
        /// </summary>
        [ObservableProperty]
        int randJ;
        [ObservableProperty]
        int receiveCount;
        [ObservableProperty]
        long sendTime;
        [ObservableProperty]
        int status;
        /// <summary>
        /// 私聊红包的用户
        /// </summary>
        [ObservableProperty]
        int toUserId;
        /// <summary>
        /// 红包所属类型
        /// </summary>
        [ObservableProperty]
        int type;
        [ObservableProperty]
        int userId;
        /// <summary>
        /// This is a plain List, so adding or removing ids raises no notification; only assigning a
        /// new list does.
        /// </summary>
        [ObservableProperty]
        List<int> userIds;
        [ObservableProperty]
        string userName;
        /// <summary>
        /// BitmapImage is a WPF imaging type, so this model depends on the WPF assemblies.
        /// </summary>
        [ObservableProperty]
        System.Windows.Media.Imaging.BitmapImage avatar;
        /// <summary>
        /// The three Text fields are stored apart from the raw values, and Packet never derives
        /// them. Code that changes userName, money or receiveCount must also set the matching text.
        /// </summary>
        [ObservableProperty]
        private string userNameText;
        [ObservableProperty]
        public string moneyText;
        [ObservableProperty]
        public string receiveCountText;
    }
}
