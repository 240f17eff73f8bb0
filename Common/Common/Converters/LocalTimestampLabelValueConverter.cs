using System;
using System.Globalization;
using System.Windows.Data;
using NodaTime;

namespace Dranetia.Phoenix.Common.Converters
{
    /// <summary>
    /// Shows a UTC time (DateTime or Instant) as the local date and time with milliseconds.
    /// </summary>
    public class LocalTimestampLabelValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime utc;
            if (value is Instant instant)
            {
                utc = instant.ToDateTimeUtc();
            }
            else if (value is DateTime dateTime)
            {
                utc = dateTime.Kind == DateTimeKind.Local ? dateTime.ToUniversalTime() : DateTime.SpecifyKind(dateTime, DateTimeKind.Utc);
            }
            else
            {
                return string.Empty;
            }
            DateTime local = utc.ToLocalTime();
            return local.ToString("d", culture) + " " + local.ToString("HH:mm:ss.fff", culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
