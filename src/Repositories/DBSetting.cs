/*
 * Opens SQLite files through SqlSugar: System.db is shared by all accounts, and a second file is
 * named after the logged-in user's id. WithTable ensures an entity's table exists before
 * repositories query it. Reading SQLiteDBContext needs Applicate.MyAccount to be set.
 */
using MiriNo.Models;
using SqlSugar;

namespace MiriNo.Repositories
{
    /// <summary>
    /// 本地数据库：每次取用都是新的客户端，每条命令一个连接
    /// </summary>
    public static class DBSetting
    {
        /// <summary>
        /// 数据目录
        /// </summary>
        public static string DataFolder { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "MiriNo");

        /// <summary>
        /// 所有账号共用的系统库（保存的登录、地区）
        /// </summary>
        public static SqlSugarClient SystemDBContext => Open("System.db");

        /// <summary>
        /// 当前登录用户自己的库（好友、消息），以 userId 命名
        /// </summary>
        public static SqlSugarClient SQLiteDBContext => Open(Applicate.MyAccount.userId + ".db");

        /// <summary>
        /// 实体的表不存在时先建表
        /// </summary>
        public static SqlSugarClient WithTable<T>(this SqlSugarClient db)
        {
            var name = typeof(T).Name;
            // Looks in sqlite_master for a table named after the class; tables are only created,
            // never altered, when found missing.
            if (!db.Queryable<sqlite_master>().Where(s => s.Name == name && s.Type == "table").Any())
                db.CodeFirst.SetStringDefaultLength(100).InitTables(typeof(T));
            return db;
        }

        /// <summary>
        /// CreateDirectory returns the folder and creates it first if absent; for example, user
        /// 1001 opens 1001.db under DataFolder.
        /// </summary>
        static SqlSugarClient Open(string file) => new($"Data Source={Path.Combine(Directory.CreateDirectory(DataFolder).FullName, file)}");
    }
}
