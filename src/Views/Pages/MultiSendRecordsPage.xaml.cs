namespace MiriNo.Views.Pages;

/// <summary>
/// MultiSendRecordsPage.xaml 的交互逻辑
/// </summary>
public partial class MultiSendRecordsPage : System.Windows.Controls.Page
{
    /// <summary>
    /// This constructor takes no service provider, so no view model is set here.
    /// </summary>
    public MultiSendRecordsPage()
    {
    }
}
