/*
 * Chat list page that takes ChatListVM from the provider as its DataContext.
 */
using MiriNo.ViewModels.Pages;

namespace MiriNo.Views.Pages;

/// <summary>
/// ChatListPage.xaml 的交互逻辑
/// </summary>
public partial class ChatListPage : Page
{
    public ChatListPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<ChatListVM>();
        InitializeComponent();
    }
}
