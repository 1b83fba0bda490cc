/*
 * RequestUserResult has no properties of its own and only groups nested shapes for a user profile
 * response. User is the root, linking Loc for position, LoginLog for login data, Settings for
 * preferences and Friend for relationship data, so a payload has to be read into
 * RequestUserResult.User or another nested type, as an outer instance has nothing to fill. Numeric
 * fields are value types, so a missing key leaves 0, which cannot be told apart from an explicit
 * 0.
 */
using System.Collections.Generic;

namespace MiriNo.Models.APIs.ResponseModels
{
    
    /// <summary>
    /// 用户信息
    /// </summary>
    public class RequestUserResult
    {
        /// <summary>
        /// Coordinates as doubles; the same pair appears as Location, with capitalised names, in
        /// the search result model.
        /// </summary>
        public class Loc
        {
            public double lat { get; set; }
            public double lng { get; set; }
        }

        /// <summary>
        /// Login record; loginTime and offlineTime are longs, and isFirstLogin is an int rather
        /// than a bool.
        /// </summary>
        public class LoginLog
        {
            public int isFirstLogin { get; set; }
            public double latitude { get; set; }
            public long loginTime { get; set; }
            public double longitude { get; set; }
            public string model { get; set; }
            public long offlineTime { get; set; }
        }

        /// <summary>
        /// Preferences mostly held as int switches; this set mirrors RequestUserSettingsResult, but
        /// showLastLoginTime and showTelephone are int here and double there, so the two types
        /// cannot be copied field for field without conversion.
        /// </summary>
        public class Settings
        {
            public int allowAtt { get; set; }
            public int allowGreet { get; set; }
            public int authSwitch { get; set; }
            /// <summary>
            /// chatRecordTimeOut is a string here but a double in Friend, so comparing the two
            /// needs a parse first.
            /// </summary>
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
            /// Int here, while User.showLastLoginTime is a long, so a value above 2147483647 only
            /// fits the User field.
            /// </summary>
            public int showLastLoginTime { get; set; }
            public int showTelephone { get; set; }
        }

        /// <summary>
        /// Full profile of one user, tying together location, login log, settings, friend relation
        /// and per-product info objects.
        /// </summary>
        public class User
        {
            public string account { get; set; }
            public int active { get; set; }
            public string agent { get; set; }
            public string agentType { get; set; }
            /// <summary>
            /// A general agent list plus one per product suffix; each is a reference type, so it is
            /// null until something assigns it.
            /// </summary>
            public List<string> agentList { get; set; }
            public List<string> agentListAT { get; set; }
            public List<string> agentListE68 { get; set; }
            public List<string> agentListL8 { get; set; }
            public List<string> agentListSportOne { get; set; }
            public List<string> agentListTQ { get; set; }
            public List<string> agentListUED { get; set; }
            public string areaCode { get; set; }
            public int areaId { get; set; }
            public int attCount { get; set; }
            /// <summary>
            /// birthday is a long here but a string in RequestUserVipResult, so the two need
            /// conversion before comparing.
            /// </summary>
            public long birthday { get; set; }
            public int cityId { get; set; }
            public int countryId { get; set; }
            public long createTime { get; set; }
            public int createUserId { get; set; }
            public int delStatus { get; set; }
            public string describe { get; set; }
            public string description { get; set; }
            public string dhMsgPrivateKey { get; set; }
            public string dhMsgPublicKey { get; set; }
            public string encryAccount { get; set; }
            public string encryptdata { get; set; }
            public int fansCount { get; set; }
            /// <summary>
            /// Resolves to the nested Friend type below, because a nested type is found before any
            /// same-named type in the enclosing namespaces.
            /// </summary>
            public Friend friends { get; set; }
            public int friendsCount { get; set; }
            public string idcard { get; set; }
            public string idcardUrl { get; set; }
            public string intro { get; set; }
            public List<string> introList { get; set; }
            public List<string> introListAT { get; set; }
            public List<string> introListE68 { get; set; }
            public List<string> introListL8 { get; set; }
            public List<string> introListSportOne { get; set; }
            public List<string> introListTQ { get; set; }
            public List<string> introListUED { get; set; }
            public Dictionary<string, int> userOnlineLogs { get; set; }
            public string ip { get; set; }
            public int ipStatus { get; set; }
            public int isAuth { get; set; }
            public int isOpenResetPwd { get; set; }
            public int isPasuse { get; set; }
            public int label { get; set; }
            public int level { get; set; }
            /// <summary>
            /// loc and loginLog point to the nested Loc and LoginLog shapes and are null when not
            /// assigned.
            /// </summary>
            public Loc loc { get; set; }
            public LoginLog loginLog { get; set; }
            public string message { get; set; }
            public long modifyTime { get; set; }
            public int modifyUserId { get; set; }
            public int msgNum { get; set; }
            public string myInviteCode { get; set; }
            public string name { get; set; }
            public string nickname { get; set; }
            public bool notLetSeeHim { get; set; }
            public bool notSeeHim { get; set; }
            public int num { get; set; }
            public int offlineNoPushMsg { get; set; }
            public int onlinestate { get; set; }
            public string password { get; set; }
            public string payPassword { get; set; }
            public string phone { get; set; }
            public string productArray { get; set; }
            public int provinceId { get; set; }
            public string remarkName { get; set; }
            public int registerType { get; set; }
            public string rsaMsgPrivateKey { get; set; }
            public string rsaMsgPublicKey { get; set; }
            public int setAccountCount { get; set; }
            /// <summary>
            /// Uses the nested Settings shape, not RequestUserSettingsResult, so a change to one
            /// does not carry over to the other.
            /// </summary>
            public Settings settings { get; set; }
            public int sex { get; set; }
            public long showLastLoginTime { get; set; }
            public int status { get; set; }
            public string telephone { get; set; }
            public double totalConsume { get; set; }
            public double totalRecharge { get; set; }
            /// <summary>
            /// userId is an int here but a long in Friend, so moving a Friend id into this field
            /// needs an explicit narrowing cast; an id of 3000000000 fits the long but not this
            /// int.
            /// </summary>
            public int userId { get; set; }
            public string userKey { get; set; }
            public int userType { get; set; }
            public int vip { get; set; }
            public int walletUserNo { get; set; }
            public string remark { get; set; }
            /// <summary>
            /// Six per-product blocks, each a ProductInfo reference that is null when not set.
            /// </summary>
            public ProductInfo at { get; set; }
            public ProductInfo ued { get; set; }
            public ProductInfo sportOne { get; set; }
            public ProductInfo e68 { get; set; }
            public ProductInfo qy { get; set; }
            public ProductInfo l8 { get; set; }
        }

        /// <summary>
        /// Relationship record between userId and toUserId, with mute, blacklist and encryption
        /// settings kept as ints.
        /// </summary>
        public class Friend
        {
            public int blacklist { get; set; }
            public double chatRecordTimeOut { get; set; }
            public long createTime { get; set; }
            public string describe { get; set; }
            public string dhMsgPublicKey { get; set; }
            public int encryptType { get; set; }
            public int fromAddType { get; set; }
            public int isBeenBlack { get; set; }
            public int isOpenSnapchat { get; set; }
            public long lastTalkTime { get; set; }
            public long modifyTime { get; set; }
            public int msgNum { get; set; }
            public int offlineNoPushMsg { get; set; }
            public int openTopChatTime { get; set; }
            public string remarkName { get; set; }
            public string rsaMsgPublicKey { get; set; }
            public int starMark { get; set; }
            public int status { get; set; }
            /// <summary>
            /// Roles are untyped objects, so readers must cast or inspect each entry.
            /// </summary>
            public List<object> toFriendsRole { get; set; }
            public string toNickname { get; set; }
            public long toUserId { get; set; }
            public int toUserType { get; set; }
            public long userId { get; set; }
        }

   



    }
}
