/*
 * WPF binding converter that colours a level label red once it reaches a limit read from
 * Applicate.URLDATA.data.autoCreateGroupLimit, and otherwise returns the
 * ApplicationBackgroundBrush resource; it converts one way only.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace MiriNo.Resources.Converters
{
    internal class VipLevelForegroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            String data = $"{value}";
            if (String.IsNullOrWhiteSpace(data))
            {
                return Application.Current.Resources["ApplicationBackgroundBrush"];
            }
            // The value is split into a two-letter key and a numeric rest: "QM12" gives key QM and
            // number 12, and a rest that is not an integer falls back to the background brush.
            String key = data.Substring(0, 2);
            int number;
            if (!int.TryParse(data.Substring(2, data.Length - 2), out number))
            {
                return Application.Current.Resources["ApplicationBackgroundBrush"];
            }
            // Each key is compared against its own limit field: QM against at, LW against e68, QY
            // against qy, and TH against l8. The comparison is inclusive, so a number equal to its
            // limit is already red, and unknown keys get the background brush.
            switch (key)
            {
                case "QM": if (number >= Applicate.URLDATA.data.autoCreateGroupLimit.at) { return Brushes.Red; } else
                    { return Application.Current.Resources["ApplicationBackgroundBrush"]; }
                    
                case "LW": if (number >= Applicate.URLDATA.data.autoCreateGroupLimit.e68) { return Brushes.Red; } else { return Application.Current.Resources["ApplicationBackgroundBrush"]; }
                    
                case "QY": if (number >= Applicate.URLDATA.data.autoCreateGroupLimit.qy) { return Brushes.Red; } else { return Application.Current.Resources["ApplicationBackgroundBrush"]; }
                    
                case "TH": if (number >= Applicate.URLDATA.data.autoCreateGroupLimit.l8) { return Brushes.Red; } else { return Application.Current.Resources["ApplicationBackgroundBrush"]; }
                    
                default:
                    return Application.Current.Resources["ApplicationBackgroundBrush"];
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
