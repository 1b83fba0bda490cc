/*
 * Flat user-settings response whose fields match RequestUserResult.Settings by name; most are int
 * switches, while chatRecordTimeOut and friendFromList are strings.
 */
namespace MiriNo.Models.APIs.ResponseModels
{
    /// <summary>
    /// 用户设置请求
    /// </summary>
    public class RequestUserSettingsResult
    {
        public int allowAtt { get; set; }
        public int allowGreet { get; set; }
        public int authSwitch { get; set; }
        public string chatRecordTimeOut { get; set; }
        public double chatSyncTimeLen { get; set; }
        public int closeTelephoneFind { get; set; }
        public string friendFromList { get; set; }
        public int friendsVerify { get; set; }
        public int isEncrypt { get; set; }
        public int isKeepalive { get; set; }
        public int isOpenPrivacyPosition { get; set; }
        public int isShowMsgState { get; set; }
        public int isSkidRemoveHistoryMsg { get; set; }
        public int isTyping { get; set; }
        public int isUseGoogleMap { get; set; }
        public int isVibration { get; set; }
        public int multipleDevices { get; set; }
        public int nameSearch { get; set; }
        public int openService { get; set; }
        public int phoneSearch { get; set; }
        /// <summary>
        /// showLastLoginTime and showTelephone are doubles here but ints in
        /// RequestUserResult.Settings, so a value such as 1.5 fits only this model.
        /// </summary>
        public double showLastLoginTime { get; set; }
        public double showTelephone { get; set; }
    }
}
