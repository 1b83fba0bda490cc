namespace MiriNo.Models
{
    /// <summary>
    /// 服务器配置（config 接口的 data）
    /// </summary>
    public class ConfigData
    {
        public string apiUrl { get; set; }
        public string uploadUrl { get; set; }
        /// <summary>
        /// IM WebSocket 地址
        /// </summary>
        public string imUrl { get; set; }
        /// <summary>
        /// 1 表示注册需要邀请码
        /// </summary>
        public int registerInviteCode { get; set; }
        public GroupLimit autoCreateGroupLimit { get; set; } = new();

        /// <summary>
        /// 各产品自动建群上限
        /// </summary>
        public class GroupLimit
        {
            public int at { get; set; }
            public int e68 { get; set; }
            public int qy { get; set; }
            public int l8 { get; set; }
        }
    }
}
