/*
 * Bulk-send history query between two string times; isRoom is an int, so it is 0 unless set.
 */
namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 群发记录模型参数
    /// </summary>
    public class RequestMultiSendRecordsModel:ApiRequest
    {
        public string startTime { get; set; }
        public string endTime { get; set; }
        public int isRoom { get; set; }
    }
}
