/*
 * Code-behind that gets GifSelectionVM from the service provider and sets it as the data context
 * before the XAML loads, so bindings see it.
 */
using MiriNo.ViewModels.Pages;
using Microsoft.Extensions.DependencyInjection;

namespace MiriNo.Views.Pages;

/// <summary>
/// GifSelectionPage.xaml 的交互逻辑
/// </summary>
public partial class GifSelectionPage : System.Windows.Controls.Page
{
    public GifSelectionPage(IServiceProvider provider)
    {
        DataContext = provider.GetRequiredService<GifSelectionVM>();
        InitializeComponent();
    }
}
