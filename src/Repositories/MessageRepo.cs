using AutoMapper;
using MiriNo.Models;
using MiriNo.Models.Entities;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using SqlSugar;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MiriNo.Repositories
{
    /// <inheritdoc />
    public class MessageRepo : IMessageRepo
    {
        private readonly IFriendRepo _friendRepo;
        private readonly ILogger<IMessageRepo> _logger;
        private readonly IMapper _mapper;

        public MessageRepo()
        {
            _friendRepo = App.GetService<IFriendRepo>();
            _logger = App.GetService<ILogger<IMessageRepo>>();
            _mapper = App.GetService<IMapper>();
        }

        /// <summary>
        /// 插入消息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int InsertData(MessageEntity entity)
        {
            // A message without messageId is never stored, because every update, delete and lookup
            // in this class finds rows by messageId alone.
            if (string.IsNullOrEmpty(entity.messageId)) return 0;
            if (CreateMessageTable(entity))
            {
                using var db = DBSetting.SQLiteDBContext;
                try
                {
                    // The insert is built through Storageable but always runs as an insert, so a
                    // second insert of the same messageId is not turned into an update.
                    return db.Storageable(entity).As(entity.TableName).ToStorage().AsInsertable
                        .ExecuteCommand();
                }
                catch (Exception e)
                {
                    _logger.LogError(e, $@"InsertData Error: " + JsonConvert.SerializeObject(entity));
                    return 0;
                }
            }

            return 0;
        }

        /// <summary>
        /// 插入消息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int InsertReadData(MessageEntity entity)
        {
            // Unlike InsertData, this has no messageId check and no try/catch, so a failing insert
            // reaches the caller as an exception.
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                return db.Storageable(entity).As(entity.TableName).ToStorage().AsInsertable
                    .ExecuteCommand();
            }

            return 0;
        }

        /// <summary>
        /// 是否存在该消息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool IsExist(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                return db.Queryable<MessageEntity>().AS(entity.TableName).Where(m => m.messageId == entity.messageId).Any();
            }

            return false;
        }

        /// <summary>
        /// 更新文件名
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int UpdateFilename(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                return db.Updateable<MessageEntity>()
                    .SetColumns(it => new MessageEntity { fileName = entity.fileName })
                    .Where(m => m.messageId == entity.messageId).AS(entity.TableName).ExecuteCommand();
            }

            return 0;
        }

        /// <summary>
        /// 更新是否已经上传
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int UpdateIsUpload(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                return db.Updateable<MessageEntity>().SetColumns(it => new MessageEntity { isUpload = entity.isUpload })
                    .Where(m => m.messageId == entity.messageId).AS(entity.TableName).ExecuteCommand();
            }

            return 0;
        }
        /// <summary>
        /// 更新发送状态
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int UpdateIsSend(MessageEntity entity, int isSendState)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                return db.Updateable<MessageEntity>().SetColumns(it => new MessageEntity { isSend = isSendState })
                    .Where(m => m.messageId == entity.messageId).AS(entity.TableName).ExecuteCommand();
            }

            return 0;
        }

        /// <summary>
        /// 更新是否已读
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int UpdateIsRead(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                // The in-memory entity is marked read and sent as well, so the caller sees the
                // same state that is written to the row.
                entity.isRead = 1;
                entity.isSend = 1;
                int status = 0;
                // A read burn-after-reading message keeps its row but becomes a Remind tip,
                // replacing its content with the notice text so the original content is no longer
                // stored.
                if (entity.isReadDel == 1) //阅后即焚
                {
                    status = DBSetting.SQLiteDBContext.Updateable<MessageEntity>().SetColumns(it =>
                        new MessageEntity
                        {
                            isRead = 1,
                            type = kWCMessageType.Remind,
                            content = "对方查看了您的这条阅后即焚消息",
                            isSend = 1
                        }).Where(m => m.messageId == entity.messageId).AS(entity.TableName).ExecuteCommand();
                }
                else
                {
                    status = DBSetting.SQLiteDBContext.Updateable<MessageEntity>()
                        .SetColumns(it => new MessageEntity { isRead = 1, isSend = 1 })
                        .Where(m => m.messageId == entity.messageId).AS(entity.TableName).ExecuteCommand();
                }
                return status;
            }

            return 0;
        }
        /// <summary>
        /// 更新消息类型变为提示
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int UpdateChangeTip(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                return DBSetting.SQLiteDBContext.Updateable<MessageEntity>().SetColumns(it => new MessageEntity { type = kWCMessageType.Remind, content = entity.content })
                    .Where(m => m.messageId == entity.messageId).AS(entity.TableName).ExecuteCommand();
            }
            return 0;
        }


        /// <summary>
        /// 更新已读人员
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int UpdateIsReadPersons(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                return db.Updateable<MessageEntity>().SetColumns(it => new MessageEntity
                {
                    isRead = 1,
                    isSend = 1,
                    readPersons = entity.readPersons
                }).Where(m => m.messageId == entity.messageId).AS(entity.TableName).ExecuteCommand();
            }

            return 0;
        }
        /// <summary>
        /// 更新消息状态
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int UpdateData(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                return db.Updateable(entity).Where(m => m.messageId == entity.messageId).AS(entity.TableName).ExecuteCommand();
            }

            return 0;
        }

        /// <summary>
        /// 获取聊天对象
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public FriendEntity GetFriend(MessageEntity entity)
        {
            var userId = IsMySend(entity) ? entity.ToId : entity.FromId;
            var friendEntity = _friendRepo.GetByUserId(userId);
            if (friendEntity == null)
            {
                return null;
            }

            friendEntity.IsGroup = GetGroup(entity);
            friendEntity.NickName = IsMySend(entity) ? entity.toUserName : entity.fromUserName;
            friendEntity.Content = _friendRepo.ToLastContentTip(entity.type, entity.content, entity.fromUserId,
                entity.fromUserName, entity.toUserName);
            friendEntity.LastMsgTime = entity.timeSend;
            return friendEntity;
        }

        private int GetGroup(MessageEntity entity)
        {
            if (entity.type == kWCMessageType.kWCMessageTypeNone)
            {
                var userId = IsMySend(entity) ? entity.ToId : entity.FromId;
                // With no message type, the chat counts as a group only when the other party's id
                // is longer than 18 characters; for example, an id of 24 characters gives 1 and
                // one of 8 gives 0.
                return userId.Length > 18 ? 1 : 0;
            }

            // Any typed message takes the group flag as the message carries it.
            return entity.isGroup;
        }
        /// <summary>
        /// 更新或插入最后聊天消息
        /// </summary>
        /// <param name="entity"></param>
        public int UpdateLastSend(MessageEntity entity)
        {
            try
            {
                // Invisible messages such as typing, read receipts and call signalling leave the
                // contact list untouched and return 0.
                if (!IsVisibleMsg(entity)) return 0;

                var chatFriend = GetFriend(entity);
                if (chatFriend == null)
                {
                    return 0;
                } 
                
                // chatFriend cannot be null here after the check above, so the null fallback to 0
                // is never taken.
                entity.Nodisturb = chatFriend?.Nodisturb ?? 0;
                var friend = _mapper.Map<Friend>(chatFriend);
                var last = _friendRepo.ToLastContentTip(entity.type, entity.content, entity.fromUserId, entity.fromUserName, entity.toUserName);
                // The sender label is "您" for my own messages, the group's display name in a
                // group, and empty in a one-to-one chat.
                var userName = entity.fromUserId == Applicate.MyAccount.userId ? "您" : entity.isGroup == 1 ? friend.ShowName : string.Empty;
                if (entity.isReadDel == 1)
                {
                    last = "[阅后即焚消息]";
                }
                //判断是聊天状态 或者消息免打扰时 不增加消息数字
                if ((IsChatView(entity)) || (chatFriend.Nodisturb == 1))
                {
                    _friendRepo.UpdateLastContent(last, userName, entity.timeSend, 0, chatFriend.UserId);
                }
                // 如果是我发送的消息、或者是我自己给我自己发送的消息，更新列表但不增加个数
                else if (IsMySend(entity) || string.Equals(entity.fromUserId, entity.myUserId))
                {
                    // This overload passes no count, so the unread number is left as it was rather
                    // than raised.
                    _friendRepo.UpdateLastContent(last, userName, entity.timeSend, chatFriend.UserId);
                }
                else//不是聊天状态就加红点
                {
                    // The count is read from the contact row and then written back plus one, for
                    // example 4 becomes 5; two messages handled at the same time from the same
                    // stale row would both write 5.
                    _friendRepo.UpdateLastContent(last, userName, entity.timeSend, chatFriend.MsgNum + 1, chatFriend.UserId);
                }

                return 1;
            }
            catch (Exception e)
            {
                _logger.LogError(e, $@"UpdateLastSend Error: " + JsonConvert.SerializeObject(entity));
                return 0;
            }
        }
        private bool IsChatView(MessageEntity entity)
        {
            //判断是当前聊天框的朋友
            return Applicate.IsChatFriend(entity.ChatJid);
        }

        /// <summary>
        /// 是否可见
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool IsVisibleMsg(MessageEntity entity)
        {
            switch (entity.type)
            {
                case kWCMessageType.kWCMessageTypeNone:
                    return false;
                case kWCMessageType.IsRead: //已读通知
                    return false;
                case kWCMessageType.TRANSFER:
                    return true;
                case kWCMessageType.RedPacket:
                    return true;
                case kWCMessageType.AudioChatAsk: //语音通话问询
                    return false;
                case kWCMessageType.AudioChatCancel: //对方取消语音通话
                    return true;
                case kWCMessageType.AudioChatReady: //发送语音准备发送通话的ip和端口
                    return false;
                case kWCMessageType.AudioChatAccept: //接受语音通话
                    return false;
                case kWCMessageType.AudioChatEnd: //结束语音通话
                    return true;
                case kWCMessageType.VideoChatAsk: //视频通话问询
                    return false;
                case kWCMessageType.VideoChatCancel: //取消视频通话问询
                    return true;
                case kWCMessageType.VideoChatReady: //接受视频问询，发送ip和端口
                    return false;
                case kWCMessageType.VideoChatAccept: //接受视频通话
                    return false;
                case kWCMessageType.VideoChatEnd: //结束视频通话
                    return true;
                case kWCMessageType.VideoMeetingInvite: //视频会议
                    return false;
                case kWCMessageType.AudioMeetingInvite: //音频会议
                    return false;
                case kWCMessageType.Typing: //正在输入
                    return false;
                case kWCMessageType.Withdraw: //撤回消息
                    return true;
                case kWCMessageType.RoomIsVerify: //禁止匿名聊天开启
                    return true;
                case kWCMessageType.TYPE_SECURE_LOST_KEY://密钥协商 最后一条通知
                    return false;
                default:
                    // Any type not listed counts as visible only below 100; for example, a type
                    // with value 12 is shown, while 100 and above are hidden.
                    if ((int)entity.type < 100)
                        return true;
                    break;
            }
            return false;
        }

        /// <summary>
        /// 删除消息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int DeleteData(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                return db.Deleteable<MessageEntity>().AS(entity.TableName).Where(m => m.messageId == entity.messageId)
                    .ExecuteCommand();
            }
            return 0;
        }

        /// <summary>
        /// 获取单条聊天内容
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public MessageEntity GetMessageEntity(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                var msg = DBSetting.SQLiteDBContext.Queryable<MessageEntity>().AS(entity.TableName).Single(m => m.messageId == entity.messageId);
                // A missing message gives a new empty entity instead of null, so callers must
                // check messageId rather than test for null.
                return msg ?? new MessageEntity();
            }
            return new MessageEntity();
        }

        /// <summary>
        /// 删除表消息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int DeleteTable(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                // Every row is removed but the table itself stays in place.
                return db.Deleteable<MessageEntity>().AS(entity.TableName).ExecuteCommand();
            }

            return 0;
        }
        /// <summary>
        /// 删除早于指定时间的消息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public int DeleteMessageLow(MessageEntity entity, double lowTime)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                // Messages with timeSend exactly equal to lowTime are kept.
                return db.Deleteable<MessageEntity>().AS(entity.TableName).Where(m => m.timeSend < lowTime).ExecuteCommand();
            }

            return 0;
        }


        /// <summary>
        /// 获取最后一条聊天记录
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public MessageEntity GetLastMessage(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                // ROWID DESC takes the most recently inserted row rather than the latest timeSend,
                // so a message stored late for an earlier time still counts as the last one; read
                // receipts are skipped.
                var msg = db.Queryable<MessageEntity>().AS(entity.TableName).Where(it => it.type != kWCMessageType.IsRead)
                    .OrderBy("ROWID DESC").First();
                return msg ?? new MessageEntity();
            }

            return new MessageEntity();
        }

        /// <summary>
        /// 获取所有未读的信息
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public List<MessageEntity> GetAllUnReadMessages(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                // Only incoming messages from FromId that were sent and are still unread are
                // returned, leaving out read-receipt rows.
                var msg = db.Queryable<MessageEntity>().AS(entity.TableName).Where(f => f.isRead == 0 && f.isSend == 1 && f.FromId == entity.FromId && f.type != kWCMessageType.IsRead)
                    .ToList();
                return msg ?? new List<MessageEntity>();
            }

            return new List<MessageEntity>();
        }

        /// <summary>
        /// 是否有已读记录
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool HasAnyReadMessage(MessageEntity entity)
        {
            if (CreateMessageTable(entity))
            {
                var db = DBSetting.SQLiteDBContext;
                // Withdrawn messages and read receipts are excluded, so only an ordinary message
                // marked read counts.
                return db.Queryable<MessageEntity>().AS(entity.TableName)
                    .Where(it => it.type != kWCMessageType.IsRead && it.type != kWCMessageType.Withdraw).Where(it => it.isRead == 1)
                    .Any();
            }

            return false;
        }
        /// <summary>
        /// 加载记录
        /// </summary>
        /// <param name="entity"></param>
        /// <param name="pageIndex"></param>
        /// <param name="pageSize"></param>
        /// <returns></returns>
        public List<MessageEntity> LoadRecordMsg(MessageEntity entity, int pageIndex, int pageSize = 30)
        {
            if (CreateMessageTable(entity))
            {
                return DBSetting.SQLiteDBContext.Queryable<MessageEntity>().AS(entity.TableName)
                    .Where(it => it.type != kWCMessageType.IsRead).Where(it => it.type != kWCMessageType.Withdraw)
                    .OrderBy("ROWID DESC").ToPageList(pageIndex, pageSize);
            }

            // Unlike the other list query, a missing table gives null here rather than an empty
            // list.
            return null;
        }

        /// <summary>
        /// 消息是否来自自己
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool IsMySend(MessageEntity entity)
        {
            // This compares against FromId, while UpdateLastSend also checks fromUserId against
            // myUserId for messages sent to myself.
            return Applicate.MyAccount.userId.Equals(entity.FromId);
        }

        /// <summary>
        /// 创建消息表
        /// </summary>
        /// <param name="entity"></param>
        /// <returns></returns>
        public bool CreateMessageTable(MessageEntity entity)
        {
            // An empty ToId is filled with myUserId before the table name is read, which can
            // change the table name; this writes into the caller's entity.
            if (string.IsNullOrEmpty(entity.ToId))
            {
                entity.ToId = entity.myUserId;
            }

            // An entity whose table name comes out as the prefix plus "Null" has no usable
            // conversation, so no table is created and every caller then does nothing and returns
            // 0, false, an empty entity or null.
            if (entity.TableName == entity.Prefex + "Null") return false;
            var db = DBSetting.SQLiteDBContext;
            // The mapping for "MessageEntity" is removed, then re-added, so that the CodeFirst
            // table creation below builds this entity's own table rather than whatever table an
            // earlier call mapped; without the removal the stale mapping would still be present
            // alongside the new one.
            db.MappingTables.RemoveAll(it => it.EntityName == "MessageEntity");
            db.MappingTables.Add("MessageEntity", entity.TableName);
            try
            {
                //判断表是否存在
                if (!db.Queryable<sqlite_master>().Where(s => s.Name == entity.TableName && s.Type == "table").Any())
                {
                    //创建表
                    db.CodeFirst.SetStringDefaultLength(100).InitTables(typeof(MessageEntity));
                }

                return true;
            }
            catch (Exception e)
            {
                _logger.LogError(e, $@"CreateMessageTable Error: " + entity.TableName);
                return false;
            }
        }
    }
}
