/*
 * Old and new wallet passwords, both strings set by the caller.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 修改钱包密码模型请求
    /// </summary>
    public class RequestUpdatePayPwdModel:ApiRequest
    {
        public string oldPayPassword {  get; set; }
        public string payPassword {  get; set; }    
    }
}
