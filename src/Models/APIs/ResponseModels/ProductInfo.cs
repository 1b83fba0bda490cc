/*
 * A user's account and VIP level under one product, as returned by the server.
 */
namespace MiriNo.Models.APIs.ResponseModels
{
    /// <summary>
    /// 用户在某产品下的账号与VIP等级
    /// </summary>
    public class ProductInfo
    {
        public string account { get; set; }
        public int level { get; set; }
    }
}
