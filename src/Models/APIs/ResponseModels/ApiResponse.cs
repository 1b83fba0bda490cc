namespace MiriNo.Models.APIs.ResponseModels
{
    /// <summary>
    /// 服务器返回：resultCode 为 1 表示成功
    /// </summary>
    public class ApiResponse
    {
        public int resultCode { get; set; }
        public string resultMsg { get; set; }
    }

    /// <summary>
    /// 带数据的返回
    /// </summary>
    public class ApiResponse<T> : ApiResponse
    {
        public T data { get; set; }
    }

    /// <summary>
    /// 数据为列表的返回
    /// </summary>
    public class ApiMultiResponse<T> : ApiResponse<List<T>>
    {
    }
}
