/*
 * Code-behind for the about page: it takes AboutUsVM from the service provider as its DataContext,
 * then loads the XAML.
 */
using MiriNo.ViewModels.Pages;

namespace MiriNo.Views.Pages
{
    /// <summary>
    /// 应用信息
    /// </summary>
    public partial class AboutUsPage : Page
    {
        public AboutUsPage(IServiceProvider provider)
        {
            DataContext = provider.GetRequiredService<AboutUsVM>();
            InitializeComponent();
        }
    }
}
