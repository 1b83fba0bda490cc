namespace MiriNo.Helpers.secure
{
    /// <summary>
    /// 支付密码编码
    /// </summary>
    public static class SkSSLUtils
    {
        /// <summary>
        /// 支付密码只以 MD5 十六进制发送
        /// </summary>
        public static string CiphertextPayPwd(string pwd) => MD5.MD5Hex(pwd);
    }
}
