/*
 * SqlSugar-mapped row for one login saved on this machine, stored in the table named by
 * SugarTable; it declares no primary key column.
 */
using SqlSugar;

namespace MiriNo.Models.Entities
{
    /// <summary>
    /// 本机保存的登录账号（所有账号共用一张表）
    /// </summary>
    [SugarTable("AccountInfo")]
    public class AccountInfoEntity
    {
        public string UserId { get; set; }
        public string NickName { get; set; }
        public string Account { get; set; }
        public string Password { get; set; }
        /// <summary>
        /// AccountManagementService.EnterAsync saves both Google fields as empty strings.
        /// </summary>
        public string GoogleQrURL { get; set; }
        public string GoogleKey { get; set; }
        /// <summary>
        /// 最后登录时间（Unix 秒）
        /// </summary>
        public int LastLoginTime { get; set; }
        public string CreateBy { get; set; }
        /// <summary>
        /// 是否扫码登录
        /// </summary>
        public int isScanQRcode { get; set; }
    }
}
