/*
 * Emoji picker page that takes EmojiSelectionVM from the provider as its DataContext.
 */
using MiriNo.ViewModels.Pages;

namespace MiriNo.Views.Pages;

/// <summary>
/// EmojiSelectionPage.xaml 的交互逻辑
/// </summary>
public partial class EmojiSelectionPage : Page
{
    public EmojiSelectionPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<EmojiSelectionVM>();
        InitializeComponent();
    }
}
