using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Tab.TrafficXpertTab.Converters
{
    /// <summary>
    /// Used to convert a TotalTime into the proper format depending on the Converter's parameter.
    /// </summary>
    public class TotalTimeConverter : IValueConverter
    {
        /// <summary>
        /// Converts value to a string.
        /// </summary>
        /// <param name="value">
        /// Must be a TimeSpan.
        /// </param>
        /// <param name="targetType"></param>
        /// <param name="parameter">
        /// Must be of type TotalTimeConvertType.
        /// </param>
        /// <param name="culture"></param>
        /// <returns>The formatted time span.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is TimeSpan) || !(parameter is TotalTimeConvertType))
            {
                return Binding.DoNothing;
            }

            var time = (TimeSpan)value;

            var convertType = (TotalTimeConvertType)parameter;

            switch (convertType)
            {
                case TotalTimeConvertType.HoursMinutesSeconds:
                    // hh is the hours part, 0 to 23. Whole days are dropped here. For example, 1
                    // day 2:03:04 shows as 02:03:04, and the Days case gives 01.
                    return time.ToString(@"hh\:mm\:ss");

                case TotalTimeConvertType.Days:
                    // The days part is zero-padded to at least two digits, so 3 days shows as 03.
                    return time.ToString("dd");

                default:
                    return Binding.DoNothing;
            }
        }

        /// <summary>
        /// Not supported.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
