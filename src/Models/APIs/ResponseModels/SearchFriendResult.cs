/*
 * Search hit for one user, using PascalCase names where RequestUserResult.User uses camelCase for
 * the same fields. Binding camelCase JSON keys to these names relies on case-insensitive matching,
 * which Newtonsoft.Json applies by default. Value fields hold 0 when their key is absent, and Loc
 * stays null.
 */
namespace MiriNo.Models.APIs.ResponseModels
{
    /// <summary>
    /// 搜索好友结果
    /// </summary>
    public class SearchFriendResult
    {
        public string Account { get; set; }
        public int Active { get; set; }
        public int AttCount { get; set; }
        /// <summary>
        /// Balance is a double here, while the wallet balance model keeps it as a string.
        /// </summary>
        public double Balance { get; set; }
        public long CreateTime { get; set; }
        public int CreateUserId { get; set; }
        public int DelStatus { get; set; }
        public int FansCount { get; set; }
        public int FriendsCount { get; set; }
        public int IpStatus { get; set; }
        public int IsAuth { get; set; }
        public int IsOpenResetPwd { get; set; }
        public int IsPasuse { get; set; }
        public int Label { get; set; }
        public Location Loc { get; set; }
        public int ModifyUserId { get; set; }
        public int MsgNum { get; set; }
        public string Nickname { get; set; }
        public int Num { get; set; }
        public int OfflineNoPushMsg { get; set; }
        public int Onlinestate { get; set; }
        public int RegisterType { get; set; }
        public int SetAccountCount { get; set; }
        public int Sex { get; set; }
        public int Status { get; set; }
        public double TotalConsume { get; set; }
        public double TotalRecharge { get; set; }
        public int UserId { get; set; }
        public int UserType { get; set; }
        public int WalletUserNo { get; set; }
    }
    /// <summary>
    /// Coordinate pair used by Loc above; same shape as RequestUserResult.Loc but a separate type,
    /// so values must be copied field by field.
    /// </summary>
    public class Location
    {
        public double Lat { get; set; }
        public double Lng { get; set; }
    }
}
