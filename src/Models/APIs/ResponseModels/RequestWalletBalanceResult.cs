/*
 * Balance arrives as a string, so it must be parsed before any arithmetic.
 */
namespace MiriNo.Models.APIs.ResponseModels
{
    /// <summary>
    /// 用户余额查询
    /// </summary>
    public class RequestWalletBalanceResult
    {
        public string balance { get; set; }
    }
}
