/*
 * Builds the account management page, taking AccountManagementVM from the injected provider as its
 * DataContext before the XAML is loaded.
 */
using MiriNo.ViewModels.Pages;
namespace MiriNo.Views.Pages
{
    /// <summary>
    /// AccountManagementPage.xaml 的交互逻辑
    /// </summary>
    public partial class AccountManagementPage : Page
    {
        public AccountManagementPage(IServiceProvider provider)
        {
            DataContext = provider.GetRequiredService<AccountManagementVM>();
            InitializeComponent();
        }
    }
}
