namespace MiriNo.Views.Pages;

/// <summary>
/// MultiSendRecordsPage.xaml 的交互逻辑
/// </summary>
public partial class MultiSendRecordsPage : System.Windows.Controls.Page
{
    /// <summary>
    /// This constructor takes no service provider, so the view model (MultiSendVM) comes from App.GetService.
    /// </summary>
    public MultiSendRecordsPage()
    {
        DataContext = App.GetService<ViewModels.Pages.MultiSendVM>();
        InitializeComponent();
    }
}
