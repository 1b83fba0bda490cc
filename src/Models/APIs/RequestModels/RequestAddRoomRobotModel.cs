namespace MiriNo.Models.APIs.RequestModels
{
    /// <summary>
    /// 添加机器人关键字请求模型
    /// </summary>
    public class RequestAddRoomRobotModel : ApiRequest
    {
        /// <summary>
        /// 关键字触发
        /// </summary>
        public string jid { get; set; }
        /// <summary>
        /// 关键字
        /// </summary>
        public string key { get; set; }
        /// <summary>
        /// 内容
        /// </summary>
        public string value { get; set; }
        /// <summary>
        /// 类型
        /// </summary>
        public string type { get; set; }
        /// <summary>
        /// 任务状态
        /// </summary>
        public string status { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string remark { get; set; }
        /// <summary>
        /// 艾特单发,ID用逗号隔开
        /// </summary>
        public string cronOnly { get; set; }
        /// <summary>
        /// The key id, presumably left empty on add.
        /// </summary>
        public string id { get; set; }
    }
}
