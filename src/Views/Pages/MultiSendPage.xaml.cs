namespace MiriNo.Views.Pages;

/// <summary>
/// MultiSendPage.xaml 的交互逻辑
/// </summary>
public partial class MultiSendPage : System.Windows.Controls.Page
{
    /// <summary>
    /// This constructor takes no service provider, so no view model is set here.
    /// </summary>
    public MultiSendPage()
    {
    }
}
