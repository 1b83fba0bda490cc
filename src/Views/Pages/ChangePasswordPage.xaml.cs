/*
 * Code-behind for the password-change page: it gets ChangePasswordVM from the injected provider,
 * assigns it as DataContext, then loads the XAML markup.
 */
using MiriNo.ViewModels.Pages;
namespace MiriNo.Views.Pages
{
    /// <summary>
    /// ChangePasswordPage.xaml 的交互逻辑
    /// </summary>
    public partial class ChangePasswordPage : Page
    {
        public ChangePasswordPage(IServiceProvider provider)
        {
            DataContext = provider.GetRequiredService<ChangePasswordVM>();
            InitializeComponent();
        }
    }
}
