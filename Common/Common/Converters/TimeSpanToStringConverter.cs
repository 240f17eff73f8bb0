using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.Common.Converters
{
    /// <summary>
    /// Shows a time span as [h:]mm:ss[.fff].
    /// </summary>
    public class TimeSpanToStringConverter : IValueConverter
    {
        public static string TimeSpanToString(TimeSpan span, bool showMilliseconds, bool showHours)
        {
            string sign = span < TimeSpan.Zero ? "-" : string.Empty;
            span = span.Duration();
            string text = showHours || span.TotalHours >= 1
                ? string.Format(CultureInfo.InvariantCulture, "{0}:{1:00}:{2:00}", (int)span.TotalHours, span.Minutes, span.Seconds)
                : string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}", span.Minutes, span.Seconds);
            if (showMilliseconds)
            {
                text += string.Format(CultureInfo.InvariantCulture, ".{0:000}", span.Milliseconds);
            }
            return sign + text;
        }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is TimeSpan span ? TimeSpanToString(span, false, false) : string.Empty;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
