namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// Duplicates RequestDeleteMessageModel's fields.
    /// </summary>
    public class RequestRecallMessageModel:ApiRequest
    {
        /// <summary>
        /// 类型 1撤回 2删除（仅自己看不到 其他人可以看到）
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 撤回或者删除 1撤回 2删除
        /// </summary>
        public string delete {  get; set; }
        /// <summary>
        /// Targets one message in the given room.
        /// </summary>
        public string messageId {  get; set; }
        public string roomJid {  get; set; }
    }
}
