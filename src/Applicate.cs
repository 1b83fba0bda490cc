using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.APIs.ResponseModels;

namespace MiriNo
{
    /// <summary>
    /// 全局状态：服务器配置、当前账号与本机设置
    /// </summary>
    public static class Applicate
    {
        /// <summary>
        /// 服务器配置（启动时读取）
        /// </summary>
        public static ApiResponse<ConfigData> URLDATA { get; set; }

        /// <summary>
        /// 当前登录账号
        /// </summary>
        public static DataOfUserDetail MyAccount { get; set; }

        /// <summary>
        /// 登录令牌，进入程序时设置
        /// </summary>
        public static string Access_Token { get; set; }

        /// <summary>
        /// 本机设备号
        /// </summary>
        public static string DEVICE_ID { get; } = UiHelper.Getpcid();

        public static LocalConfig LocalConfigData { get; } = new();

        /// <summary>
        /// 当前聊天框的聊天对象 id，由聊天框设置
        /// </summary>
        public static string ChatJid { get; set; }

        /// <summary>
        /// 是否正在与该对象聊天（其消息不计未读）
        /// </summary>
        public static bool IsChatFriend(string chatJid) => ChatJid != null && ChatJid == chatJid;

        /// <summary>
        /// 本机设置
        /// </summary>
        public class LocalConfig
        {
            public string EmojiFolderPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "Res", "Emoji");
        }
    }
}
