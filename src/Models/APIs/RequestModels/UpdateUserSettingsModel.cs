/*
 * A settings change request: nullable fields hold each switch and choice, plus the target user id.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 修改用户设置：为 null 的项不发送
    /// </summary>
    public class UpdateUserSettingsModel : ApiRequest
    {
        /// <summary>
        /// Null leaves a switch unset rather than false.
        /// </summary>
        public bool? friendsVerify { get; set; }
        public bool? isEncrypt { get; set; }
        public bool? isTyping { get; set; }
        public bool? multipleDevices { get; set; }
        public bool? phoneSearch { get; set; }
        public bool? nameSearch { get; set; }
        public bool? openService { get; set; }
        public string? FriendFromList { get; set; }
        /// <summary>
        /// 聊天记录保存时长，与 userId 一起发送
        /// </summary>
        public string? chatSyncTimeLen { get; set; }
        /// <summary>
        /// Read from MyAccount when the object is constructed, so an account must be logged in
        /// first.
        /// </summary>
        public string userId { get; set; } = Applicate.MyAccount.userId;
    }
}
