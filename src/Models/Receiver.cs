/*
 * Holds one receiver entry as bindable state: the toolkit's source generator turns each annotated
 * field into a public property, such as Money from money, that raises PropertyChanged when set.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using System.Windows.Media.Imaging;

namespace MiriNo.Models;
public partial class Receiver : ObservableObject
{
    [ObservableProperty]
    private string id;
    [ObservableProperty]
    private double money;
    [ObservableProperty]
    private string redId;
    [ObservableProperty]
    private int sendId;
    [ObservableProperty]
    private string sendName;
    [ObservableProperty]
    private long time;
    [ObservableProperty]
    private int userId;
    [ObservableProperty]
    private string userName;
    [ObservableProperty]
    private BitmapImage avatar;
    /// <summary>
    /// MoneyText and TimeText are separate from Money and Time, and nothing here derives them, so
    /// code that sets the raw values must also set these.
    /// </summary>
    [ObservableProperty]
    public string moneyText;
    [ObservableProperty]
    public string timeText;
}
