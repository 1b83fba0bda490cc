/*
 * Holds the requested on or off state of customer-support mode.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 开关客服模式
    /// </summary>
    public class UpdateCustomerSupportModeModel : ApiRequest
    {
        public bool IsCustomerSupportMode { get; set; }
    }
}
