/*
 * Stores and reads saved login accounts in a SQLite AccountInfo table through SqlSugar. Each
 * public method first calls CreateAccountInfoTable. When that returns false, the method gives up
 * with false, an empty list or zero. InsertRange keeps one row per account name, and GetAccount
 * lists the rows for one creator. A non-blank Settings.Default.CreateBy replaces the creator both
 * when rows are written and when they are filtered.
 */
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.Entities;
using MiriNo.Properties;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiriNo.Repositories
{
    public class AccountInfoRepo : IAccountInfoRepo
    {
        /// <summary>
        /// Upsert keyed by Account; any exception during the lookup or write is swallowed and
        /// reported as false.
        /// </summary>
        public bool InsertRange(UserInfo userInfo, String account, String password,  String googleqrurl, String googlekey)
        {
            if (CreateAccountInfoTable())
            {

                int result = 0;
                try
                {
                    AccountInfoEntity entity = new AccountInfoEntity
                    {
                        UserId = userInfo.userId,
                        NickName = userInfo.nickname,
                        Account = account,
                        Password = password,
                        GoogleQrURL = googleqrurl,
                        GoogleKey = googlekey,
                        LastLoginTime = TimeHelper.CurrentIntTime(),
                        CreateBy = userInfo.userId
                    };
                    // Keeps written rows matched with the filter GetAccount applies when the
                    // setting is present.
                    if (!String.IsNullOrWhiteSpace(Settings.Default.CreateBy))
                    {
                        entity.CreateBy = Settings.Default.CreateBy;
                    }
                    // UserId is not part of the key, so another user saving the same account name
                    // takes over the existing row.
                    var selectResult = SystemDBContext.Queryable<AccountInfoEntity>().Single(f => f.Account == entity.Account);
                    if (selectResult == null)
                    {
                        result = SystemDBContext.Insertable<AccountInfoEntity>(entity).ExecuteCommand();
                    }
                    else
                    {
                        // Overwrites every stored field except Account, including LastLoginTime,
                        // which moves the row to the top of GetAccount's order.
                        result = SystemDBContext.Updateable<AccountInfoEntity>()
                        .SetColumns(it => new AccountInfoEntity
                        {
                            UserId = entity.UserId,
                            NickName = entity.NickName,
                            Password = entity.Password,
                            GoogleQrURL = entity.GoogleQrURL,
                            GoogleKey = entity.GoogleKey,
                            LastLoginTime = entity.LastLoginTime,
                            CreateBy = entity.CreateBy
                        })
                        .Where(it => it.Account == entity.Account).ExecuteCommand();
                    }
                }
                catch (Exception)
                {
                }
                return result > 0;
            } 
                return false;
        }

        public List<AccountInfoEntity> GetAccount(string createby)
        {
            if (CreateAccountInfoTable())
            {
                List<AccountInfoEntity> accounts = new List<AccountInfoEntity>();
                // When the setting is blank the caller's createby is used; otherwise the argument
                // is ignored.
                if (String.IsNullOrWhiteSpace(Settings.Default.CreateBy))
                {
                    // Newest LastLoginTime first, so the most recently saved login leads the list.
                    accounts = SystemDBContext.Queryable<AccountInfoEntity>().Where(m => m.CreateBy == createby).OrderBy(m => m.LastLoginTime, OrderByType.Desc).ToList();
                }
                else
                {
                    accounts = SystemDBContext.Queryable<AccountInfoEntity>().Where(m => m.CreateBy == Settings.Default.CreateBy).OrderBy(m => m.LastLoginTime, OrderByType.Desc).ToList();
                }
                return accounts ?? new List<AccountInfoEntity>();
            }
            else
            {
                return new List<AccountInfoEntity>();
            }
        }

        /// <summary>
        /// Returns the number of rows removed, or 0 when nothing matched or the delete threw.
        /// </summary>
        public int DeleteByUserId(string userid)
        {
            if (CreateAccountInfoTable())
            {
                try
                {
                    return SystemDBContext.Deleteable<AccountInfoEntity>().Where(f => f.UserId == userid).ExecuteCommand();
                }
                catch (Exception)
                {
                }
            }
            return 0;
        }
        /// <summary>
        /// Builds the table from AccountInfoEntity when sqlite_master has no AccountInfo table. It
        /// reruns InitTables on an existing table whose stored CREATE statement lacks the text
        /// isScanQRcode. Returns false only when this throws.
        /// </summary>
        private Boolean CreateAccountInfoTable()
        {
            try
            {
                var db = SystemDBContext;
                var tables = db.Queryable<sqlite_master>().Where(s => s.Name == "AccountInfo" && s.Type == "table"); ;
                if (tables != null && tables.Count() > 0)
                {
                    tables = db.Queryable<sqlite_master>().Where(s => s.Name == "AccountInfo" && s.Sql.Contains("isScanQRcode"));
                    if (tables != null && tables.Count() == 0)
                    {
                        db.CodeFirst.SetStringDefaultLength(100).InitTables(typeof(AccountInfoEntity));
                    }
                    return true;
                }

                db.CodeFirst.SetStringDefaultLength(100).InitTables(typeof(AccountInfoEntity));
                
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
