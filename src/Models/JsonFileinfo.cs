/*
 * Models the upload response as ApiResponse typed with FileData, which carries the stored file's
 * url, name and size.
 */
using MiriNo.Models.APIs.ResponseModels;

namespace MiriNo.Models
{
    /// <summary>
    /// 上传文件（UploadServlet）的返回
    /// </summary>
    public class JsonFileinfo : ApiResponse<JsonFileinfo.FileData>
    {
        public class FileData
        {
            public string url { get; set; }
            public string name { get; set; }
            public long size { get; set; }
        }
    }
}
