using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Converters;

namespace Dranetia.Phoenix.UI.Cell.PixelSearch
{
    public class PixelSearchDateRangeTextConverter : IMultiValueConverter
    {
        private static readonly DateTimeRangeToStringConverter DATE_RANGE_STRING_CONVERTER =
            new DateTimeRangeToStringConverter();

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // values[2] must be a boxed double, or the cast throws. values[1] falls back to 0 when
            // it is not a double.
            var totalNumberOfRanges = (double)values[2];
            double numberOfRangesSelected = values[1] as double? ?? 0;
            var parameterText = parameter is string text ? text : string.Empty;

            // Suppress nullable conversion warning because IValueConverter's method
            // demanded casting object to object. Any (object?) cast from a reference
            // type caused conversion to be skipped, consequently, appending "d" at
            // the end of the parameter.
            var dateRangeText =
#pragma warning disable CS8600, CS8605, CS8602
                (string)DATE_RANGE_STRING_CONVERTER.Convert(values[0], targetType, parameter, culture);
#pragma warning restore CS8600, CS8605, CS8602

            // The date range is appended only when every range is selected. For example, 3
            // selected out of 4 shows only the parameter text.
            if (string.IsNullOrEmpty(dateRangeText) || numberOfRangesSelected < totalNumberOfRanges)
            {
                return parameterText;
            }

            return parameterText + " " + dateRangeText;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
