/*
 * Formats a bound DateTime as a local date label using the current culture's long date pattern,
 * with the weekday removed and month names abbreviated. Any other value, DateTime.MinValue, or a
 * formatting failure gives null.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Playback
{
    /// <summary>
    /// Provides timestamp value conversion.
    /// </summary>
    public class LocalTimestampLabelDateValueConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is DateTime)
            {
                string timestamp = null;

                try
                {
                    // The local conversion runs first, but the MinValue check uses the original
                    // value, so DateTime.MinValue gives null rather than a label.
                    DateTime timestampLocal = ((DateTime)value).ToLocalTime();
                    if (DateTime.MinValue.Equals((DateTime)value))
                    {
                        return null;
                    }
                    // The culture passed in by the binding is replaced, so the label always
                    // follows the current thread culture.
                    culture = CultureInfo.CurrentCulture;
                    string longDatePatternWithoutWeekday = DateTimeHelper.GetAbbreviatedLongDatePatternWithoutWeekday(culture);
                    timestamp = string.Format(CultureInfo.CurrentCulture,
                    timestampLocal.ToString(longDatePatternWithoutWeekday, culture.GetDateFormat()));
                }
                catch (Exception ex)
                {
                    // The exception is only logged, and timestamp stays null, so the converter
                    // returns null.
                    Log.DebugException(ex);
                }
                return timestamp;
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
