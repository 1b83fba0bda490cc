/*
 * Friend-setting change: userId defaults to the current account, type is an int per its comment,
 * offlineNoPushMsg starts at 0, and friend holds the related friend object.
 */
using MiriNo.Models.APIs.ResponseModels;

namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 修改好友属性请求模型
    /// </summary>
    public class RequestFriendSettingsModel: ApiRequest
    {
        public string userId { get; set; } = Applicate.MyAccount.userId;
        /// <summary>
        /// 类型 1聊天置顶2屏蔽消息3屏蔽动态
        /// </summary>
        public int type { get; set; }
        public int offlineNoPushMsg { get; set; } = 0;
        public Friend friend { get; set; }


    }
}
