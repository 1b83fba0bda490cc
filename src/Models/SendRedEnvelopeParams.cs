/*
 * Bindable inputs for sending a red envelope; the generated properties raise change notifications,
 * and setting Money also refreshes MoneyWithSign.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using MiriNo.Enums;

namespace MiriNo.Models
{
    public partial class SendRedEnvelopeParams : ObservableObject
    {
        [ObservableProperty]
        [NotifyPropertyChangedFor(nameof(MoneyWithSign))]
        public decimal money;

        /// <summary>
        /// Truncates past two decimals instead of rounding, so 12.345 shows as ¥12.34.
        /// </summary>
        public string MoneyWithSign => $"¥{Math.Truncate(Money * 100) / 100}";

        [ObservableProperty] public int count;

        [ObservableProperty] public string greeting;

        [ObservableProperty] public string code;

        [ObservableProperty] public RedEnvelopeTypeEnum type = RedEnvelopeTypeEnum.Normal;
    }
}
