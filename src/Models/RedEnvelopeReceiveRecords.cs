/*
 * Holds one receive record as bindable state with every field, including money, time and ids, kept
 * as a string, so no parsing happens here; each field becomes a notifying generated property.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace MiriNo.Models;
public partial class RedEnvelopeReceiveRecords : ObservableObject
{
    [ObservableProperty]
    private string id;
    [ObservableProperty]
    private string money;
    [ObservableProperty]
    private string redId;
    [ObservableProperty]
    private string sendId;
    [ObservableProperty]
    private string sendName;
    [ObservableProperty]
    private string time;
    [ObservableProperty]
    private string userId;
    [ObservableProperty]
    private string userName;
}
