/*
 * Code-behind for the multi-send page. It gets MultiSendVM from App.GetService and passes the
 * search text, the remark-search option and parent-node checkbox clicks to it. A refresh message
 * re-runs the search on the UI thread, so the tree filter matches the search box again.
 */
using CommunityToolkit.Mvvm.Messaging;
using MiriNo.Enums;
using MiriNo.Helpers;
using MiriNo.Models;
using MiriNo.ViewModels.Pages;

namespace MiriNo.Views.Pages;

/// <summary>
/// MultiSendPage.xaml 的交互逻辑
/// </summary>
public partial class MultiSendPage : System.Windows.Controls.Page
{
    /// <summary>
    /// This constructor takes no service provider, so the view model comes from App.GetService.
    /// </summary>
    public MultiSendPage()
    {
        DataContext = App.GetService<MultiSendVM>();
        InitializeComponent();
        // 好友或群增减后树的筛选被清空，按搜索框重新筛选
        WeakReferenceMessenger.Default.Register<MessengerType<MessengerTypeEnum>>(this, (r, m) =>
        {
            if (m.Type == MessengerTypeEnum.RefreshMultiSendFriendList)
                DispatcherHelper.UpdateOnUIThread(() => Search(null, null));
        });
    }

    /// <summary>
    /// The cast throws if the data context is not a MultiSendVM. The constructor sets it before any
    /// handler can run.
    /// </summary>
    private MultiSendVM VM => (MultiSendVM)DataContext;

    /// <summary>
    /// 按搜索框（昵称或备注）筛选，并更新父节点的全选状态
    /// </summary>
    private void Search(object sender, RoutedEventArgs e) => VM.UpdateTreeViewData(SearchTB.Text, RemarkSearchingTB.IsChecked == true);

    /// <summary>
    /// 全选或全不选当前可见的子项
    /// </summary>
    private void SelectAll_Click(object sender, RoutedEventArgs e)
    {
        var box = (CheckBox)sender;
        // The checkbox's DataContext is the parent node it belongs to. An indeterminate (null)
        // IsChecked is passed as false. The current search text and remark option tell the view
        // model which children are visible.
        VM.ToggleVisibleItemsSelection((MultiSendParentNode)box.DataContext, box.IsChecked == true, SearchTB.Text, RemarkSearchingTB.IsChecked == true);
    }
}
