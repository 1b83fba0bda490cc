/*
 * Login-device list reply; each LoginDevice maps to Device in MappingProfile.
 */
namespace MiriNo.Models.APIs.ResponseModels
{
    /// <summary>
    /// 登录设备列表
    /// </summary>
    public class RequestLoginDevicesResult
    {
        public List<LoginDevice> deviceList { get; set; }
    }

    /// <summary>
    /// 登录设备
    /// </summary>
    public class LoginDevice
    {
        /// <summary>
        /// Device type, IP and address arrive as plain text.
        /// </summary>
        public string deviceType { get; set; }
        public string ip { get; set; }
        public string address { get; set; }
    }
}
