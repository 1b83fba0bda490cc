/*
 * Code-behind for the group list page. The view model comes from the service provider,
 * window-resize messages set the page height, and button icons switch to their filled glyph while
 * hovered. Typing in the filter box replaces the filter on the list's default collection view, so
 * only Friend entries whose nickname contains the text, ignoring case, stay visible.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Models;
using MiriNo.ViewModels.Pages;
using Microsoft.Extensions.DependencyInjection;
using System.Windows.Data;
using System.Windows.Input;
using Wpf.Ui.Controls;

namespace MiriNo.Views.Pages;

/// <summary>
/// GroupListPage.xaml 的交互逻辑
/// </summary>
public partial class GroupListPage : System.Windows.Controls.Page
{
    public GroupListPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<GroupListVM>();
        InitializeComponent();
        MessengerRegister();
    }

    /// <summary>
    /// 消息订阅
    /// </summary>
    private void MessengerRegister()
    {
        WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum, double>>(this, (r, m) =>
        {
            if (m.Type == MessengerTypeEnum.WindowResize)
            {
                this.groupListPage.Height = m.Value;
            }
        });
    }
    private void FilterTB_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
    {
        // The view is null when the list has no ItemsSource, and then no filter is set.
        var view = CollectionViewSource.GetDefaultView(GroupListLV.ItemsSource);
        if (view != null)
        {
            // A new filter is assigned on each text change and reads FilterTB.Text when it runs.
            // Empty text matches every Friend. Items of any other type are always hidden. Example:
            // typing "an" keeps "Anna" and "Dan".
            view.Filter = (obj) =>
            {
                if (obj is Friend friend)
                {
                    return friend.NickName!.Contains(FilterTB.Text, StringComparison.CurrentCultureIgnoreCase);
                }
                return false;
            };
        }
    }

    /// <summary>
    /// 创建群聊菜单灰白
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void CreateGroupBtn_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Wpf.Ui.Controls.Button btn)
        {
            btn.Icon = new SymbolIcon(SymbolRegular.GroupAdd24, 14, true);
        }
    }
    private void CreateGroupBtn_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Wpf.Ui.Controls.Button btn)
        {
            btn.Icon = new SymbolIcon(SymbolRegular.GroupAdd24, 14, false);
        }
    }


    /// <summary>
    /// 搜索群聊菜单灰白
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SearchGroupBtn_MouseEnter(object sender, MouseEventArgs e)
    {
        if (sender is Wpf.Ui.Controls.Button btn)
        {
            btn.Icon = new SymbolIcon(SymbolRegular.GroupList24, 14, true);
        }
    }

    private void SearchGroupBtn_MouseLeave(object sender, MouseEventArgs e)
    {
        if (sender is Wpf.Ui.Controls.Button btn)
        {
            btn.Icon = new SymbolIcon(SymbolRegular.GroupList24, 14, false);
        }
    }
}
