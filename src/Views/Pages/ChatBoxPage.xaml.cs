/*
 * Chat page that binds to ChatBoxVM and gives it a scroll behaviour for its message list.
 */
using MiriNo.Helpers;
using MiriNo.ViewModels.Pages;

namespace MiriNo.Views.Pages;

/// <summary>
/// ChatBoxPage.xaml 的交互逻辑
/// </summary>
public partial class ChatBoxPage : Page
{
    public ChatBoxPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<ChatBoxVM>();
        InitializeComponent();
        // MessagesLV exists only after InitializeComponent, so the behaviour is attached after it.
        var vm = (ChatBoxVM)DataContext;
        // 列表滚到顶部时加载更早的记录
        vm.ScrollBehavior = new ListViewScrollBehavior(MessagesLV, () => _ = vm.LoadMoreMessagesAsync());
    }
}
