/*
 * Red envelope send request: salt, codeId and data are caller strings, and language defaults to
 * "zh". Because data is text, a RequestSendRedEnvelopeData must be turned into a string by the
 * caller before it can go there.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 发送红包模型请求
    /// </summary>
    public class RequestSendRedEnvelopeModel:ApiRequest
    {
        public string salt { get; set; }
        public string codeId {  get; set; }
        public string data {  get; set; }
        public string language {  get; set; } = "zh";  
    }

    /// <summary>
    /// 发送红包的数据模型
    /// </summary>
    public class RequestSendRedEnvelopeData
    {
        /// <summary>
        /// All payload fields, amount and count included, are strings, so the caller does any
        /// numeric formatting.
        /// </summary>
        public string mac {  get; set; }
        public string type {  get; set; }
        public string moneyStr {  get; set; }   
        public string count {  get; set; }
        public string greetings {  get; set; }
        public string roomJid {  get; set; }    
        public string toUserId {  get; set; }
        public string time {  get; set; }   
    }
}
