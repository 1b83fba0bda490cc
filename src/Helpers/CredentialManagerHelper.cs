/*
 * Keeps the last account and password as two lines of one file, reads them back as a string array,
 * and removes the file on request.
 */
namespace MiriNo.Helpers
{
    /// <summary>
    /// 记住密码：上次登录的账号与密码，存于程序数据目录下的文件
    /// </summary>
    public static class CredentialManagerHelper
    {
        private static string FilePath => Path.Combine(DataFolder, "credential.txt");

        /// <summary>
        /// 保存账号与密码
        /// </summary>
        public static void SavePassword(string account, string password)
        {
            // The folder is created first because writing fails when it is absent.
            Directory.CreateDirectory(Path.GetDirectoryName(FilePath)!);
            File.WriteAllLines(FilePath, [account, password]);
        }

        /// <summary>
        /// 读取保存的账号与密码，没有时为 null
        /// </summary>
        public static string[]? LoadPassword() => File.Exists(FilePath) ? File.ReadAllLines(FilePath) : null;

        /// <summary>
        /// 清除本地保存的密码
        /// </summary>
        public static void DeletePassword()
        {
            // If there is no file, nothing is done.
            if (File.Exists(FilePath)) File.Delete(FilePath);
        }
    }
}
