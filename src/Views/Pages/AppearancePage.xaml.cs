/*
 * Code-behind for the appearance page: the injected provider supplies AppearanceVM, which becomes
 * the DataContext, then InitializeComponent builds the markup.
 */
using MiriNo.ViewModels.Pages;
namespace MiriNo.Views.Pages
{
    /// <summary>
    /// AppearancePage.xaml 的交互逻辑
    /// </summary>
    public partial class AppearancePage : Page
    {
        public AppearancePage(IServiceProvider provider)
        {
            DataContext = provider.GetRequiredService<AppearanceVM>();
            InitializeComponent();
        }
    }
}
