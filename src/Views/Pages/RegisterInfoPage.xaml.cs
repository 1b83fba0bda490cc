/*
 * Page that takes RegisterInfoVM from the service provider as its DataContext and then builds its
 * XAML, so the bindings see it.
 */
using MiriNo.ViewModels.Pages;
using System.Windows.Controls;

namespace MiriNo.Views.Pages
{
    /// <summary>
    /// RegisterInfoPage.xaml 的交互逻辑
    /// </summary>
    public partial class RegisterInfoPage : Page
    {
        public RegisterInfoPage(IServiceProvider provider)
        {
            DataContext = provider.GetRequiredService<RegisterInfoVM>();
            InitializeComponent();
        }
    }
}
