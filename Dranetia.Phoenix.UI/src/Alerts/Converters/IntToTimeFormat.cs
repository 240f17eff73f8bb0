/*
 * Formats a TimeSpan as minutes and seconds for display. Any other input type throws an
 * ArgumentException.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Alerts.Converters
{
    public class IntToTimeFormat : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TimeSpan))
            {
                throw new ArgumentException();
            }

            TimeSpan timespan = (TimeSpan)value;
            // Negative spans show as empty text instead of a signed time.
            if (timespan.Ticks < 0)
            {
                return string.Empty;
            }

            // Only the minutes and seconds components print, so hours and days are dropped. For
            // example, 1h 02m 05s shows as "02:05".
            return timespan.ToString(@"mm\:ss");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
