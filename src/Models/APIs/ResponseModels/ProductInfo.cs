namespace MiriNo.Models.APIs.ResponseModels
{
    /// <summary>
    /// 用户在某产品下的账号
    /// </summary>
    public class ProductInfo
    {
    }
}
