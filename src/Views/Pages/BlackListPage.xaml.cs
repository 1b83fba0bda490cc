/*
 * Code-behind for the blacklist page; BlackListVM comes from the service provider and becomes the
 * DataContext before InitializeComponent runs.
 */
using MiriNo.ViewModels.Pages;
namespace MiriNo.Views.Pages
{
    /// <summary>
    /// BlackListPage.xaml 的交互逻辑
    /// </summary>
    public partial class BlackListPage : Page
    {
        public BlackListPage(IServiceProvider provider)
        {
            DataContext = provider.GetRequiredService<BlackListVM>();
            InitializeComponent();
        }
    }
}
