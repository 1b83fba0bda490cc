/*
 * Defines the contract for local chat messages. Each member takes a MessageEntity, whose TableName
 * picks the conversation table, and covers insert, lookup, state updates, deletion and paged
 * history loading.
 */
using MiriNo.Models.Entities;

namespace MiriNo.Repositories
{
    /// <summary>
    /// 本地聊天消息（每个会话一张表）
    /// </summary>
    public interface IMessageRepo
    {
        int InsertData(MessageEntity entity);
        int InsertReadData(MessageEntity entity);
        bool IsExist(MessageEntity entity);
        int UpdateFilename(MessageEntity entity);
        int UpdateIsUpload(MessageEntity entity);
        /// <summary>
        /// The new send state is passed separately instead of being read from the entity.
        /// </summary>
        int UpdateIsSend(MessageEntity entity, int isSendState);
        int UpdateIsRead(MessageEntity entity);
        int UpdateChangeTip(MessageEntity entity);
        int UpdateIsReadPersons(MessageEntity entity);
        int UpdateData(MessageEntity entity);
        FriendEntity GetFriend(MessageEntity entity);
        int UpdateLastSend(MessageEntity entity);
        bool IsVisibleMsg(MessageEntity entity);
        int DeleteData(MessageEntity entity);
        MessageEntity GetMessageEntity(MessageEntity entity);
        int DeleteTable(MessageEntity entity);
        /// <summary>
        /// lowTime is a double, the same type as timeSend.
        /// </summary>
        int DeleteMessageLow(MessageEntity entity, double lowTime);
        MessageEntity GetLastMessage(MessageEntity entity);
        List<MessageEntity> GetAllUnReadMessages(MessageEntity entity);
        bool HasAnyReadMessage(MessageEntity entity);
        /// <summary>
        /// pageSize defaults to 30 rows per page.
        /// </summary>
        List<MessageEntity> LoadRecordMsg(MessageEntity entity, int pageIndex, int pageSize = 30);
        bool IsMySend(MessageEntity entity);
    }
}
