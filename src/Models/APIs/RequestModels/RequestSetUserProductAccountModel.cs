/*
 * Sets the account of toUserId for the product named in productName; all three fields are
 * caller-set strings with no defaults.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 设置用户不同产品账号模型请求
    /// </summary>
    public class RequestSetUserProductAccountModel:ApiRequest
    {
        public string toUserId {  get; set; }
        /// <summary>
        /// 产品名称：at，e68，l8，qy，sportOne，tq，ued
        /// </summary>
        public string productName {  get; set; }
        public string account {  get; set; }
    }
}
