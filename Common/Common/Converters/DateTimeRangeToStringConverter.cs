using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.Common.Converters
{
    /// <summary>
    /// Shows a date range as "start - end" in local time; anything else gives an empty text.
    /// </summary>
    public class DateTimeRangeToStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            DateTime? start = null;
            DateTime? end = null;
            if (value is DateTimeRange range)
            {
                start = range.Start;
                end = range.End;
            }
            else if (value is DateTimeRangeNullable nullableRange)
            {
                start = nullableRange.Start;
                end = nullableRange.End;
            }

            if (!start.HasValue || !end.HasValue)
            {
                return string.Empty;
            }

            return ToLocalText(start.Value, culture) + " - " + ToLocalText(end.Value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        private static string ToLocalText(DateTime time, CultureInfo culture)
        {
            DateTime local = time.Kind == DateTimeKind.Local ? time : DateTime.SpecifyKind(time, DateTimeKind.Utc).ToLocalTime();
            return local.ToString("g", culture);
        }
    }
}
