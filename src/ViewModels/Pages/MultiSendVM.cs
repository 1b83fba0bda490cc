/*
 * Backs a page where the user picks friends and groups as targets of one bulk send and browses
 * earlier bulk-send records. On first navigation, InitializeAsync resolves the chat box and
 * records pages, loads friends and groups through MultiSendService, maps both into Friend lists,
 * builds a two-node tree, registers messenger handlers and then loads avatars. The handlers keep
 * the two flat lists current and call UpdateTreeViewData, which reconciles tree children with the
 * lists by UserId, reapplies the view filter and recomputes each parent's tri-state checkbox.
 * Selections are read from the tree children, and the records section reloads through the service
 * when the panel opens, the friend/group toggle flips, or a badge message arrives while the panel
 * is open.
 */
using AutoMapper;

using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using CommunityToolkit.Mvvm.Messaging;

using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.Models.APIs.RequestModels;
using MiriNo.Models.APIs.ResponseModels;
using MiriNo.Resources;
using MiriNo.Services;
using MiriNo.Views.Pages;
using MiriNo.Views.Windows;

using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using Newtonsoft.Json;


using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel; // 添加此引用用于CollectionView筛选
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Transactions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

using Wpf.Ui;
using Wpf.Ui.Controls;

using Button = System.Windows.Controls.Button;
using Clipboard = System.Windows.Clipboard;
using Control = System.Windows.Controls.Control;
using StackPanel = System.Windows.Controls.StackPanel;

namespace MiriNo.ViewModels.Pages;

/// <summary>
/// MultiSendVM
/// </summary>
public partial class MultiSendVM(IServiceProvider provider) : ObservableObject, INavigationAware
{
    /// <summary>
    /// All dependencies are resolved with GetRequiredService when the view model is constructed, so
    /// each must be registered in the container or construction throws.
    /// </summary>
    private readonly MultiSendService _multiSendService = provider.GetRequiredService<MultiSendService>();
    private readonly IServiceProvider _provider = provider;
    private readonly AvatarService _avatarService = provider.GetRequiredService<AvatarService>();
    private readonly IMapper _mapper = provider.GetRequiredService<IMapper>();
    private readonly ILogger<MultiSendVM> _logger = provider.GetRequiredService<ILogger<MultiSendVM>>();
    private readonly ISnackbarService _snackbarService = provider.GetRequiredService<ISnackbarService>();

    /// <summary>
    /// Assigned in InitializeAsync; it stays null until then.
    /// </summary>
    [ObservableProperty]
    private ChatBoxPage chatBoxPage = null!;

    [ObservableProperty]
    private MultiSendRecordsPage multiSendRecordsPage = null!;

    /// <summary>
    /// Makes OnNavigatedTo run InitializeAsync only once per instance, so returning to the page
    /// neither reloads nor registers the messenger handlers again.
    /// </summary>
    private bool _isFirstTime = true;

    /// <summary>
    /// These flat lists are the data source: tree children are added or removed to match them by
    /// UserId. Groups are held as Friend objects too.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<Friend> multiSendFriendList = [];
    [ObservableProperty]
    private ObservableCollection<Friend> multiSendGroupList = [];


    /// <summary>
    /// Other methods rely on position: index 0 is the friends node and index 1 is the groups node,
    /// as InitializeTreeViewData adds them.
    /// </summary>
    [ObservableProperty]
    private ObservableCollection<MultiSendParentNode> multiSendTreeItems = [];

    [ObservableProperty]
    private Visibility isShowMultiSendRecordsBadge = Visibility.Collapsed;

    /// <summary>
    /// 加载好友与群、建树、开始接收消息，并准备群发输入框与记录页
    /// </summary>
    public async Task InitializeAsync()
    {
        ChatBoxPage = _provider.GetRequiredService<ChatBoxPage>();
        ((ChatBoxVM)ChatBoxPage.DataContext).IsMultiSend = true;
        MultiSendRecordsPage = _provider.GetRequiredService<MultiSendRecordsPage>();
        var (friends, groups) = await _multiSendService.LoadFriendsAndGroups();
        MultiSendFriendList = [.. _mapper.Map<List<Friend>>(friends)];
        MultiSendGroupList = [.. _mapper.Map<List<Friend>>(groups)];
        // The tree is built before the handlers are registered, so every handler that calls
        // UpdateTreeViewData finds both parent nodes in place.
        InitializeTreeViewData();
        MessengerRegister();
        // Avatars are awaited one at a time after the tree and handlers exist, so the lists can be
        // used before every avatar has arrived.
        foreach (var f in MultiSendFriendList.Concat(MultiSendGroupList))
        {
            f.Avatar = await _avatarService.LoadAvatarAsync(f);
        }
    }

    /// <summary>
    /// 1、消息接收处理
    /// </summary>
    private void MessengerRegister()
    {
        // Handles the messages that carry a Friend payload: new friend, deleted friend, remark
        // change, group invitation and leaving a group.
        WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, Friend>>(this, async (r, m) =>
        {
            try
            {
                if (m.Type == MessengerTypeEnum.BecomeFriend)
                {
                    // This check runs before the UI-thread hop. The re-check inside is still
                    // needed because awaiting the avatar gives another message for the same user
                    // time to add it first.
                    if (MultiSendFriendList.FirstOrDefault(x => x.UserId == m.Value.UserId) is null)
                    {
                        await DispatcherHelper.UpdateOnUIThreadAsync(async () =>
                        {
                            m.Value.Avatar = await _avatarService.LoadAvatarAsync(m.Value);
                            // 等头像期间同一好友可能已加入
                            if (MultiSendFriendList.Any(x => x.UserId == m.Value.UserId)) return;
                            MultiSendFriendList.Add(m.Value);
                            UpdateTreeViewData(); // 实时同步树形数据
                        });
                    }
                    // Sent whether or not the friend was added, so listeners refresh even when the
                    // friend was already in the list.
                    WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum>(MessengerTypeEnum.RefreshMultiSendFriendList));
                }
                else if (m.Type is MessengerTypeEnum.DeleteFriend or MessengerTypeEnum.DeleteFriendByOthers)
                {
                    // Matching is by UserId, so the instance in the list is removed even if the
                    // message carries a different Friend object.
                    if (MultiSendFriendList.FirstOrDefault(x => x.UserId == m.Value.UserId) is Friend friend)
                    {
                        DispatcherHelper.UpdateOnUIThread(() =>
                        {
                            MultiSendFriendList.Remove(friend);
                            UpdateTreeViewData(); // 实时同步树形数据
                        });
                    }
                    WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum>(MessengerTypeEnum.RefreshMultiSendFriendList));
                }
                else if (m.Type == MessengerTypeEnum.UpdateFriendRemarkName)
                {
                    var friend = MultiSendFriendList.FirstOrDefault(x => x.UserId == m.Value.UserId);
                    if (friend is not null)
                    {
                        // The same object is inserted at its own index and the old slot, now one
                        // further on, is removed. This raises collection-change notifications so
                        // bound views re-read the new remark. Example: [A,B,C] with B at 1 becomes
                        // [A,B,B,C], then RemoveAt(2) leaves [A,B,C].
                        var idx = MultiSendFriendList.IndexOf(friend);
                        friend.RemarkName = m.Value.RemarkName;
                        MultiSendFriendList.Insert(idx, friend);
                        MultiSendFriendList.RemoveAt(idx + 1);
                        UpdateTreeViewData(); // 实时同步树形数据
                    }
                }
                else if (m.Type == MessengerTypeEnum.GroupInvitation)
                {
                    await DispatcherHelper.UpdateOnUIThreadAsync(async () =>
                    {
                        // No UserId check is made before adding; IndexOf then takes the first
                        // element that compares equal to the payload and loads that element's
                        // avatar.
                        MultiSendGroupList.Add(m.Value);
                        var cachedGroup = MultiSendGroupList[MultiSendGroupList.IndexOf(m.Value)];
                        cachedGroup.Avatar = await _avatarService.LoadAvatarAsync(cachedGroup);
                        UpdateTreeViewData(); // 实时同步树形数据
                    });
                    WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum>(MessengerTypeEnum.RefreshMultiSendFriendList));
                }
                else if (m.Type == MessengerTypeEnum.LeaveGroup)
                {
                    if (MultiSendGroupList.FirstOrDefault(x => x.UserId == m.Value.UserId) is Friend group)
                    {
                        DispatcherHelper.UpdateOnUIThread(() =>
                        {
                            MultiSendGroupList.Remove(group);
                            UpdateTreeViewData(); // 实时同步树形数据
                        });
                    }
                    WeakReferenceMessenger.Default.Send(new MessengerType<MessengerTypeEnum>(MessengerTypeEnum.RefreshMultiSendFriendList));
                }
            }
            catch (Exception e)
            {
                // Exceptions from any branch are logged with the message type's enum name and are
                // not rethrown.
                _logger.LogError(e, $"Exception: {nameof(MessengerTypeEnum)}.{Enum.GetName(typeof(MessengerTypeEnum), m.Type)}");
            }
        });

        // Avatar changes are looked up only in the friend list; groups are not searched.
        WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, (string, BitmapImage)>>(this, async (r, m) =>
        {
            try
            {
                if (m.Type == MessengerTypeEnum.UserChangeAvatar)
                {
                    var friend = MultiSendFriendList.FirstOrDefault(x => x.UserId == m.Value.Item1);
                    if (friend is not null)
                    {
                        friend.Avatar = m.Value.Item2;
                        UpdateTreeViewData(); // 实时同步树形数据
                    }
                    return;
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Exception: {nameof(MessengerTypeEnum)}.{Enum.GetName(typeof(MessengerTypeEnum), m.Type)}");
            }
        });

        // Handles messages with no payload; only MultiSendRecordBadge is acted on.
        WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum>>(this, async (r, m) =>
        {
            try
            {
                if (m.Type == MessengerTypeEnum.MultiSendRecordBadge)
                {
                    // The returned task is not awaited, so the handler returns before the
                    // UI-thread work runs.
                    DispatcherHelper.UpdateOnUIThreadAsync(() =>
                    {
                        // Shown records are reloaded; otherwise the badge shows until opening the
                        // records (OnIsShowMultiSendRecordsChanged) collapses it again.
                        if (IsShowMultiSendRecords) _ = LoadMultiSendRecordsAsync();
                        else IsShowMultiSendRecordsBadge = Visibility.Visible;
                    });
                }
            }
            catch (Exception e)
            {
                _logger.LogError(e, $"Exception: {nameof(MessengerTypeEnum)}.{Enum.GetName(typeof(MessengerTypeEnum), m.Type)}");
            }
        });
    }

    /// <summary>
    /// InitializeAsync is started fire-and-forget, so the page shows before loading finishes and
    /// its exceptions are not observed here.
    /// </summary>
    public void OnNavigatedTo()
    {
        if (_isFirstTime)
        {
            _isFirstTime = false;
            _ = InitializeAsync();
        }
    }

    public void OnNavigatedFrom()
    {
    }

    /// <summary>
    /// 2、统一的数据同步方法
    /// </summary>
    public void UpdateTreeViewData(string searchText = "", bool useRemark = false)
    {
        // Until InitializeTreeViewData has added both parent nodes there is nothing to sync.
        if (MultiSendTreeItems.Count < 2)
        {
            return;
        }

        var friendsNode = MultiSendTreeItems[0];
        var groupsNode = MultiSendTreeItems[1];

        // 同步数据源与树形控件
        SyncTreeViewWithDataSource(friendsNode, groupsNode);

        // 分别应用筛选到各自的子节点（重要：分别设置筛选避免串扰）
        ApplyFilterToNode(friendsNode, searchText, useRemark);
        ApplyFilterToNode(groupsNode, searchText, useRemark);

        // 更新父节点状态为当前筛选后的可见状态
        UpdateParentSelectionState(friendsNode, searchText, useRemark);
        UpdateParentSelectionState(groupsNode, searchText, useRemark);
    }

    /// <summary>
    /// 4、获取帮助方法：从数据源获取已选择项
    /// </summary>
    public List<Friend> GetSelectedFriends()
    {
        // Walks the friends node's children in tree order. Children hidden by the view filter are
        // included, since the filter only hides them in the view and does not remove them.
        var result = new List<Friend>();

        if (MultiSendTreeItems.Count > 0)
        {
            foreach (var child in MultiSendTreeItems[0].Children)
            {
                if (child.IsSelected && child.Friend != null)
                {
                    result.Add(child.Friend);
                }
            }
        }

        return result;
    }

    public List<Friend> GetSelectedGroups()
    {
        var result = new List<Friend>();

        // Needs a second node; with only the friends node present the result is empty.
        if (MultiSendTreeItems.Count > 1)
        {
            foreach (var child in MultiSendTreeItems[1].Children)
            {
                if (child.IsSelected && child.Friend != null)
                {
                    result.Add(child.Friend);
                }
            }
        }

        return result;
    }

    #region 群发记录

    /// <summary>
    /// 记录页是否打开；打开时清除角标并加载
    /// </summary>
    [ObservableProperty]
    private bool isShowMultiSendRecords;

    /// <summary>
    /// true 看群的群发记录，false 看好友的
    /// </summary>
    [ObservableProperty]
    private bool isRoomRecords;

    [ObservableProperty]
    private ObservableCollection<RequestMultiSendResult> multiSendRecords = [];

    [ObservableProperty]
    private RequestMultiSendResult selectedMultiSendRecord;

    /// <summary>
    /// 选中记录的时间与接收者
    /// </summary>
    [ObservableProperty]
    private string multiSendRecordDetail;

    /// <summary>
    /// Only opening the panel acts: it clears the badge and reloads. Closing the panel leaves the
    /// loaded records in place.
    /// </summary>
    partial void OnIsShowMultiSendRecordsChanged(bool value)
    {
        if (!value) return;
        IsShowMultiSendRecordsBadge = Visibility.Collapsed;
        _ = LoadMultiSendRecordsAsync();
    }

    /// <summary>
    /// Flipping between group and friend records reloads even while the panel is closed.
    /// </summary>
    partial void OnIsRoomRecordsChanged(bool value) => _ = LoadMultiSendRecordsAsync();

    partial void OnSelectedMultiSendRecordChanged(RequestMultiSendResult value)
    {
        // Cleared first so the previous record's detail is not shown while the new request is
        // pending; a null selection leaves it empty.
        MultiSendRecordDetail = null;
        if (value != null) _ = LoadMultiSendRecordDetailAsync(value);
    }

    private async Task LoadMultiSendRecordsAsync()
    {
        // The bool is sent as 1 for groups and 0 for friends. If the check fails, the previous
        // records stay in place.
        var res = await _multiSendService.RequestMultiSendRecords(new RequestMultiSendRecordsModel { isRoom = IsRoomRecords ? 1 : 0 });
        if (Succeeded(res)) MultiSendRecords = [.. res.data];
    }

    private async Task LoadMultiSendRecordDetailAsync(RequestMultiSendResult record)
    {
        var res = await _multiSendService.RequestGetSendMsgRecord(new RequestGetSendMsgRecordModel { id = record.id });
        // Example detail: a record time formatted as "2024-01-05 09:30" followed by 发给： and the
        // recipient names the server returned.
        if (Succeeded(res)) MultiSendRecordDetail = $"{TimeHelper.FormatTime(record.time, "yyyy-MM-dd HH:mm")} 发给：{res.data.names}";
    }

    /// <summary>
    /// Success is decided by the IsOk check on the snackbar service, which receives the possibly
    /// null response.
    /// </summary>
    private bool Succeeded(ApiResponse? res) => _snackbarService.IsOk(res);

    #endregion

    #region 私有方法

    /// <summary>
    /// Appends to MultiSendTreeItems without clearing it, so it is called once, from
    /// InitializeAsync. Friends start expanded and groups collapsed.
    /// </summary>
    private void InitializeTreeViewData()
    {
        var friendsNode = new MultiSendParentNode
        {
            ItemType = MultiSendItemTypeEnum.Friends,
            DisplayName = "好友",
            IsExpanded = true
        };

        foreach (var friend in MultiSendFriendList)
        {
            var childItem = new MultiSendChildItem
            {
                ItemType = MultiSendItemTypeEnum.Friend,
                Friend = friend
            };

            friendsNode.Children.Add(childItem);
        }

        var groupsNode = new MultiSendParentNode
        {
            ItemType = MultiSendItemTypeEnum.Groups,
            DisplayName = "群组",
            IsExpanded = false
        };

        foreach (var group in MultiSendGroupList)
        {
            var childItem = new MultiSendChildItem
            {
                ItemType = MultiSendItemTypeEnum.Group,
                Friend = group
            };

            groupsNode.Children.Add(childItem);
        }

        // This order sets the positions that UpdateTreeViewData and the GetSelected methods read
        // by index.
        MultiSendTreeItems.Add(friendsNode);
        MultiSendTreeItems.Add(groupsNode);
    }

    /// <summary>
    /// 2、同步树形结构与数据源
    /// </summary>
    private void SyncTreeViewWithDataSource(MultiSendParentNode friendsNode, MultiSendParentNode groupsNode)
    {
        SyncNodeWithDataSource(friendsNode, MultiSendFriendList, MultiSendItemTypeEnum.Friend);
        SyncNodeWithDataSource(groupsNode, MultiSendGroupList, MultiSendItemTypeEnum.Group);
    }

    /// <summary>
    /// 2、单个节点数据同步
    /// </summary>
    private void SyncNodeWithDataSource(
        MultiSendParentNode parentNode,
        ObservableCollection<Friend> dataSource,
        MultiSendItemTypeEnum itemType)
    {
        // Removals are collected first because removing from an ObservableCollection while
        // enumerating it throws.
        var toRemove = new List<MultiSendChildItem>();

        // 收集需要删除的子项
        foreach (var child in parentNode.Children)
        {
            if (!dataSource.Any(f => f.UserId == child.Friend?.UserId))
            {
                toRemove.Add(child);
            }
        }

        // 删除不在数据源中的子项
        foreach (var child in toRemove)
        {
            parentNode.Children.Remove(child);
        }

        // 添加数据源中新增的子项
        foreach (var friend in dataSource)
        {
            // Only missing UserIds get new children, which start unselected; existing children
            // keep their selection. Example: children A,B(selected),C with the list now A,B,D
            // gives A,B(selected),D.
            if (!parentNode.Children.Any(c => c.Friend?.UserId == friend.UserId))
            {
                var childItem = new MultiSendChildItem
                {
                    ItemType = itemType,
                    Friend = friend,
                    IsSelected = false
                };

                parentNode.Children.Add(childItem);
            }
        }
    }

    /// <summary>
    /// 3、核心筛选逻辑：按昵称或备注名筛选
    /// </summary>
    private void ApplyFilterToNode(MultiSendParentNode parentNode, string searchText, bool useRemark)
    {
        // The default view is the one a control bound to this Children collection uses, so setting
        // Filter hides items without removing them. Each parent has its own collection and
        // therefore its own view.
        var view = System.Windows.Data.CollectionViewSource.GetDefaultView(parentNode.Children);
        if (view is not null)
        {
            // The lambda captures this call's searchText and useRemark; each call replaces the
            // previous filter.
            view.Filter = obj =>
            {
                var item = obj as MultiSendChildItem;

                // Children without a Friend are always hidden.
                if (item?.Friend is null)
                {
                    return false;
                }

                if (string.IsNullOrWhiteSpace(searchText))
                {
                    return true; // 没有搜索文本时显示所有项
                }

                return MatchesSearch(item.Friend, searchText, useRemark);
            };

            view.Refresh();
        }
    }

    /// <summary>
    /// 4、获取当前可见的数据项（全选时只操作这些项）
    /// </summary>
    private IEnumerable<MultiSendChildItem> GetVisibleItems(
        ObservableCollection<MultiSendChildItem> allItems,
        string searchText,
        bool useRemark)
    {
        // With no search text every child counts as visible.
        if (string.IsNullOrWhiteSpace(searchText))
        {
            return allItems;
        }

        // This is a lazy query, evaluated again each time a caller enumerates it.
        return allItems.Where(item => item.Friend is not null && MatchesSearch(item.Friend, searchText, useRemark));
    }

    /// <summary>
    /// 按备注名或昵称匹配搜索文本（视图筛选与全选共用）；备注模式下没有备注名的项不可见
    /// </summary>
    private static bool MatchesSearch(Friend friend, string searchText, bool useRemark)
    {
        // Remark mode looks only at RemarkName, with no fallback to the nickname. Matching is a
        // case-insensitive substring test, so "ann" matches "Joanna".
        var name = useRemark ? friend.RemarkName : friend.NickName;
        return !string.IsNullOrEmpty(name) && name.Contains(searchText, StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// 4、获取当前筛选的数据项（用于父节点状态计算）
    /// </summary>
    private IEnumerable<MultiSendChildItem> GetCurrentFilteredItems(
        ObservableCollection<MultiSendChildItem> allItems,
        string searchText,
        bool useRemark)
    {
        // An empty result tells UpdateParentSelectionState to count over all children. A search
        // that matches nothing also yields empty and takes the same path.
        if (string.IsNullOrWhiteSpace(searchText))
        {
            return Enumerable.Empty<MultiSendChildItem>();
        }

        return GetVisibleItems(allItems, searchText, useRemark);
    }

    /// <summary>
    /// 5、更新父节点选择状态：基于当前筛选后的可见数据
    /// </summary>
    private void UpdateParentSelectionState(
        MultiSendParentNode parentNode,
        string searchText,
        bool useRemark)
    {
        var visibleItems = GetCurrentFilteredItems(parentNode.Children, searchText, useRemark);

        // 没有筛选出的项目时，按全部子项计算状态
        if (!visibleItems.Any())
        {
            // Example: with 5 children, 0 selected gives false, 5 gives true and 2 gives null, the
            // indeterminate checkbox state. A node with no children gives false.
            var currentSelectedCount = parentNode.Children.Count(c => c.IsSelected);
            var totalItems = parentNode.Children.Count;

            if (currentSelectedCount == 0)
            {
                parentNode.IsAllSelected = false;
            }
            else if (currentSelectedCount == totalItems)
            {
                parentNode.IsAllSelected = true;
            }
            else
            {
                parentNode.IsAllSelected = null;
            }

            return;
        }

        // visibleItems is lazy, so the filter runs again for Any and for each Count.
        var selectedCount = visibleItems.Count(c => c.IsSelected);
        var visibleCount = visibleItems.Count();

        // 确定正确的状态值
        bool? newState;
        // Example: a search showing 3 items, all selected, gives true even when hidden children
        // are unselected.
        if (selectedCount == 0)
        {
            newState = false; // 全部未选中
        }
        else if (selectedCount == visibleCount)
        {
            newState = true; // 全部选中
        }
        else
        {
            newState = null; // 部分选中
        }

        // 设置父节点选择状态
        parentNode.IsAllSelected = newState;
    }

    /// <summary>
    /// 5、执行全选时使用的方法 - 只操作当前可见项
    /// </summary>
    public void ToggleVisibleItemsSelection(MultiSendParentNode parentNode, bool isSelected, string searchText, bool useRemark)
    {
        // Only children matching the search change; hidden ones keep their state. With empty
        // search text every child is set. The parent checkbox is then recomputed over the same
        // items.
        var visibleItems = GetVisibleItems(parentNode.Children, searchText, useRemark);

        foreach (var item in visibleItems)
        {
            item.IsSelected = isSelected;
        }

        UpdateParentSelectionState(parentNode, searchText, useRemark);
    }

    #endregion
}
