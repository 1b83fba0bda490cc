/*
 * Builds a two-level friends tree: each FriendGroup holds an ObservableCollection of
 * FriendInGroup, so adds and removes show up in the UI.
 */
using System.Collections.ObjectModel;

namespace MiriNo.Models
{
    /// <summary>
    /// 好友分组（好友列表树的一级节点）
    /// </summary>
    public class FriendGroup
    {
        public string GroupId { get; set; }
        public string GroupName { get; set; }
        public ObservableCollection<FriendInGroup> Friends { get; set; } = [];
    }

    /// <summary>
    /// 分组中的好友（好友列表树的二级节点）
    /// </summary>
    public class FriendInGroup : Friend
    {
    }
}
