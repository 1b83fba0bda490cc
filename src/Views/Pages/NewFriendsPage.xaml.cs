/*
 * Code-behind that gets NewFriendsVM from the service provider and sets it as the data context
 * before the XAML loads.
 */
using MiriNo.ViewModels.Pages;
using Microsoft.Extensions.DependencyInjection;

namespace MiriNo.Views.Pages;

/// <summary>
/// NewFriends.xaml 的交互逻辑
/// </summary>
public partial class NewFriendsPage : System.Windows.Controls.Page
{
    public NewFriendsPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<NewFriendsVM>();
        InitializeComponent();
    }
}
