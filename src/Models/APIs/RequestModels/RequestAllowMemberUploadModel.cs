/*
 * Room id plus the allowUploadFile switch, held as a string rather than a bool.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 允许群成员上传文件模型请求
    /// </summary>
    public class RequestAllowMemberUploadModel:ApiRequest
    {
        public string roomId { get; set; }
        public string allowUploadFile { get; set; }
    }
}
