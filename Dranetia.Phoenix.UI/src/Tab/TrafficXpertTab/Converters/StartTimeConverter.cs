using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Tab.TrafficXpertTab.Converters
{
    /// <summary>
    /// Used to convert a StartTime into the proper format depending on the Converter's parameter.
    /// </summary>
    public class StartTimeConverter : IValueConverter
    {
        /// <summary>
        /// Converts value to a string.
        /// </summary>
        /// <param name="value">
        /// Must be a UTC DateTime object.
        /// </param>
        /// <param name="targetType"></param>
        /// <param name="parameter">
        /// Must be of type StartTimeConvertType.
        /// </param>
        /// <param name="culture"></param>
        /// <returns>The formatted time string converted to local time.</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is DateTime) || !(parameter is StartTimeConvertType))
            {
                return Binding.DoNothing;
            }

            var dt = (DateTime)value;

            // Only UTC is accepted, so ToLocalTime below is applied exactly once. A Local or
            // Unspecified value is rejected outright instead of being shifted.
            if (dt.Kind != DateTimeKind.Utc)
            {
                throw new ArgumentException("startTime must be UTC.");
            }

            var convertType = (StartTimeConvertType)parameter;

            switch (convertType)
            {
                case StartTimeConvertType.Time:
                    return dt.ToLocalTime().ToLongTimeString();

                case StartTimeConvertType.Date:
                    return dt.ToLocalTime().ToShortDateString();

                // An unknown convert type leaves the bound target unchanged instead of showing an
                // empty string.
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
