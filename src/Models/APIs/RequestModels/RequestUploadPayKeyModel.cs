/*
 * Wallet key upload carrying public key, private key and mac strings, with language defaulting to
 * "zh".
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 上传钱包密钥模型请求
    /// </summary>
    public class RequestUploadPayKeyModel: ApiRequest
    {
        public string publicKey { get; set; }
        public string privateKey {  get; set; }
        public string mac {  get; set; }
        public string language {  get; set; } = "zh";

    }
}
