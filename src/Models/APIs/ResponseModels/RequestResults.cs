/*
 * Reply shapes for group, notice, red envelope, pay key, multi-send, code, registration and
 * auto-reply requests. Empty subclasses reuse a model type under a reply name. The red envelope
 * detail maps through MappingProfile to RedEnvelopeDetail, with its nested types mapping to Packet
 * and Receiver.
 */
namespace MiriNo.Models.APIs.ResponseModels
{
    /// <summary>
    /// 群信息（room/get）
    /// </summary>
    public class RequestGetRoomResult
    {
        /// <summary>
        /// 最新群公告
        /// </summary>
        public GroupNotice notice { get; set; }
        /// <summary>
        /// The full notice list, alongside the latest one in notice.
        /// </summary>
        public List<GroupNotice> notices { get; set; }
        public string name { get; set; }
        public string desc { get; set; }
        /// <summary>
        /// 群设置（1 开 0 关）；talkTime 为全员禁言截止时间（秒）
        /// </summary>
        public int isLook { get; set; }
        public long talkTime { get; set; }
        public int showRead { get; set; }
        public int isNeedVerify { get; set; }
        public int isAttritionNotice { get; set; }
        public int allowSendCard { get; set; }
        public int allowInviteFriend { get; set; }
        public int showMember { get; set; }
        public int allowUploadFile { get; set; }
        public int allowConference { get; set; }
        public int allowSpeakCourse { get; set; }
        public int robotStatus { get; set; }
    }

    /// <summary>
    /// 群信息（room/getRoom）
    /// </summary>
    public class RequestGroupInfoResult
    {
    }

    /// <summary>
    /// 发布群公告
    /// </summary>
    public class RequestAddGroupNoticeResult : GroupNotice
    {
    }

    /// <summary>
    /// 发红包
    /// </summary>
    public class RequestSendRedEnvelopeResult
    {
        /// <summary>
        /// Id of the created red envelope.
        /// </summary>
        public string id { get; set; }
    }

    /// <summary>
    /// 支付私钥
    /// </summary>
    public class RequestPrivateKeyResult
    {
        /// <summary>
        /// Private key text returned for payment use.
        /// </summary>
        public string privateKey { get; set; }
    }

    /// <summary>
    /// 群发记录：names 为接收者名（仅单条记录）
    /// </summary>
    public class RequestMultiSendResult
    {
        public string id { get; set; }
        public string content { get; set; }
        public long time { get; set; }
        /// <summary>
        /// A single text field, not a list.
        /// </summary>
        public string names { get; set; }
    }

    /// <summary>
    /// 设置用户产品账号
    /// </summary>
    public class RequestSetUserProductAccountResult
    {
    }

    /// <summary>
    /// 获取码：codeId 供发红包使用
    /// </summary>
    public class RequestGetCodeResult
    {
        public string codeId { get; set; }
    }

    /// <summary>
    /// 注册：data 为 AES 加密的用户数据
    /// </summary>
    public class RequestHttpRegistResult
    {
        public string data { get; set; }
    }

    /// <summary>
    /// 自动回复：status 开关状态，message 回复内容
    /// </summary>
    public class RequestGetAutoReplyMessageResult
    {
        public int status { get; set; }
        public string message { get; set; }
    }

    /// <summary>
    /// 群成员列表中的一项
    /// </summary>
    public class RequestRoomMemberResult : RoomMember
    {
    }

    /// <summary>
    /// 群机器人关键字列表中的一项
    /// </summary>
    public class RequestGetRoomRobotKeyMapListResult : RoomRobot
    {
    }

    /// <summary>
    /// 红包领取记录中的一项
    /// </summary>
    public class RequestRedEnvelopeReceiveRecordsResult : RedEnvelopeReceiveRecords
    {
    }

    /// <summary>
    /// 红包发送记录中的一项
    /// </summary>
    public class RequestRedEnvelopeSendRecordsResult : RedEnvelopeSendRecords
    {
    }

    /// <summary>
    /// 红包详情：红包信息与领取列表（映射到 RedEnvelopeDetail）
    /// </summary>
    public class RequestRedEnvelopeDetailResult
    {
        /// <summary>
        /// Envelope totals and sender; list holds one entry per receipt.
        /// </summary>
        public RedPacket packet { get; set; }
        public List<Received> list { get; set; }

        /// <summary>
        /// Mapped to Packet by MappingProfile.
        /// </summary>
        public class RedPacket
        {
            public int count { get; set; }
            public string greetings { get; set; }
            /// <summary>
            /// Amount as a double, as in Received.
            /// </summary>
            public double money { get; set; }
            public int receiveCount { get; set; }
            /// <summary>
            /// User ids here are ints, unlike the string ids elsewhere.
            /// </summary>
            public int userId { get; set; }
            public string userName { get; set; }
        }

        /// <summary>
        /// Mapped to Receiver by MappingProfile.
        /// </summary>
        public class Received
        {
            public double money { get; set; }
            public long time { get; set; }
            public int userId { get; set; }
            public string userName { get; set; }
        }
    }
}
