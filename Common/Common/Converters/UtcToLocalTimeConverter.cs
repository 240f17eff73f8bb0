using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.Common.Converters
{
    /// <summary>
    /// Shows a UTC time in local time; a string parameter is the format (default: the culture's
    /// general date and time).
    /// </summary>
    public class UtcToLocalTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime dateTime))
            {
                return Binding.DoNothing;
            }

            DateTime local = dateTime.Kind == DateTimeKind.Local
                ? dateTime
                : DateTime.SpecifyKind(dateTime, DateTimeKind.Utc).ToLocalTime();
            if (targetType == typeof(DateTime))
            {
                return local;
            }

            string format = parameter as string;
            return local.ToString(string.IsNullOrEmpty(format) ? "G" : format, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
