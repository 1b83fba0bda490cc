/*
 * Holds one device's type, IP and address; the toolkit generates public properties from these
 * fields that raise change notifications when set.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace MiriNo.Models
{
    public partial class Device : ObservableObject
    {
        [ObservableProperty]
        private string deviceType;

        [ObservableProperty]
        private string ip;

        [ObservableProperty]
        private string address;
    }
}
