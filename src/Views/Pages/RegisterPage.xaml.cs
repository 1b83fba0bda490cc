/*
 * Page that resolves RegisterVM from the service provider and sets it as DataContext before
 * InitializeComponent.
 */
using MiriNo.ViewModels.Pages;
using System.Windows.Controls;

namespace MiriNo.Views.Pages
{
    /// <summary>
    /// RegisterPage.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterPage : Page
    {
        public RegisterPage(IServiceProvider provider)
        {
            DataContext = provider.GetRequiredService<RegisterVM>();
            InitializeComponent();
        }
    }
}
