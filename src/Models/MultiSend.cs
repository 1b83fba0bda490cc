/*
 * Holds a two-level tree for picking recipients: parent nodes group child items, each wrapping one
 * Friend with its own selected flag. Fields marked [ObservableProperty] become generated
 * properties that raise change notifications.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MiriNo.Enums;
using MiriNo.Services;
using System.Collections.ObjectModel;

namespace MiriNo.Models
{
    public partial class MultiSendParentNode : ObservableObject
    {
        [ObservableProperty]
        private MultiSendItemTypeEnum itemType;
        /// <summary>
        /// Nullable, so it can hold a third state besides true and false; nothing in these classes
        /// keeps it in step with the children.
        /// </summary>
        [ObservableProperty]
        private bool? isAllSelected = false;
        [ObservableProperty]
        private string displayName;
        [ObservableProperty]
        private bool isExpanded;
        [ObservableProperty]
        private ObservableCollection<MultiSendChildItem> children = new ObservableCollection<MultiSendChildItem>();
    }

    public partial class MultiSendChildItem : ObservableObject
    {
        [ObservableProperty]
        private MultiSendItemTypeEnum itemType;//类型

        [ObservableProperty]
        private bool isSelected;//是否选中

        [ObservableProperty]
        private Friend friend;//好友
    }
}
