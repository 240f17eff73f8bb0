/*
 * Formats a bound DateTime as local time with the current culture's long time pattern ("T"),
 * ignoring the binding's culture. Any other value gives null, and ConvertBack throws
 * NotSupportedException.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Playback
{
    public class LocalTimestampLabelTimeValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                // Unlike the date converter, DateTime.MinValue is not filtered here, and no
                // exception is caught.
                DateTime timestampLocal = ((DateTime)value).ToLocalTime();
                return string.Format(CultureInfo.CurrentCulture,
                    timestampLocal.ToString("T", CultureInfo.CurrentCulture.GetDateFormat()));
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
