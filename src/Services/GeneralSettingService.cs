/*
 * Implements the general-settings cleanup actions on local data: deleting the stored friend and
 * group rows, the download folder, and all chat messages. Clearing chats keeps the message tables,
 * blanks the preview columns in the friend table, and then broadcasts a refresh so that the chat
 * list rereads its data.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Models;
using MiriNo.Models.Entities;

namespace MiriNo.Services
{
    public class GeneralSettingService
    {
        /// <summary>
        /// 下载文件目录（数据目录下）
        /// </summary>
        public static string DownloadFolder => Path.Combine(DataFolder, "Download");

        /// <summary>
        /// 清空本地好友与群列表，返回删除的条数
        /// </summary>
        public int ClearFriend()
        {
            // The returned count comes from the delete itself. If the FriendEntity table has never
            // been created, the sqlite_master check returns 0 instead of querying a missing table.
            using var db = SQLiteDBContext;
            return db.Queryable<sqlite_master>().Where(s => s.Name == nameof(FriendEntity) && s.Type == "table").Any() ? db.Deleteable<FriendEntity>().ExecuteCommand() : 0;
        }

        /// <summary>
        /// 清空下载文件
        /// </summary>
        public void ClearDownloadFile()
        {
            // The recursive delete removes the folder with all its files and subfolders; when the
            // folder is missing, nothing happens.
            if (Directory.Exists(DownloadFolder)) Directory.Delete(DownloadFolder, true);
        }

        /// <summary>
        /// 清空所有会话的本地消息（表留着），聊天列表的最后消息与未读数一并清空并刷新
        /// </summary>
        public void ClearChatRecord()
        {
            using var db = SQLiteDBContext;
            // Message tables share the MessageEntity prefix. Each matching table is emptied in
            // turn, and the table itself is kept.
            var prefix = new MessageEntity().Prefex;
            foreach (var table in db.Queryable<sqlite_master>().Where(s => s.Type == "table" && s.Name.StartsWith(prefix)).ToList())
                db.Deleteable<MessageEntity>().AS(table.Name).ExecuteCommand();
            // Without this step, the chat list would still show the last message and the unread
            // count taken from the deleted records.
            db.WithTable<FriendEntity>().Updateable<FriendEntity>().SetColumns(it => new FriendEntity { Content = "", lastContentPrefix = "", MsgNum = 0 }).ExecuteCommand();
            // ChatListVM listens for RefreshChatList and rebuilds its list from the friend table.
            WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum>(MessengerTypeEnum.RefreshChatList));
        }
    }
}
