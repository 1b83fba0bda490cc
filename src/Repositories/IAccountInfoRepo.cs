/*
 * Defines the contract for logins saved on this machine: InsertRange stores one with its
 * credentials, and GetAccount lists them by owner.
 */
using MiriNo.Models;
using MiriNo.Models.Entities;

namespace MiriNo.Repositories
{
    /// <summary>
    /// 本机保存的登录账号
    /// </summary>
    public interface IAccountInfoRepo
    {
        bool InsertRange(UserInfo userInfo, string account, string password, string googleqrurl, string googlekey);
        List<AccountInfoEntity> GetAccount(string createby);
        int DeleteByUserId(string userid);
    }
}
