/*
 * Reports whether any bookmark list filter is active, using five positional binding values: search
 * text, a date range, a camera count, a user flag and a type flag. If any one of them is active,
 * the result is true. It converts one way only.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Prime.BookmarkList
{
    public class BookmarkListIsFilterEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            var valueIndex = 0;

            // The index advances by one on each read, so the binding must supply the values in
            // exactly this order.
            var hasText = values.ExtractValue(valueIndex++, (string) null).HasValue();
            var hasRange = (values.ExtractValue(valueIndex++, (DateTimeRangeNullable) null)?.IsValid) == true;
            var hasCameraFilter = values.ExtractValue(valueIndex++, 0) > 0;
            var hasUserFilter = values.ExtractValue(valueIndex++, (bool?) null) == true;
            var hasTypeFilter = values.ExtractValue(valueIndex++, (bool?) null) == true;

            if (hasText || hasRange || hasCameraFilter || hasUserFilter || hasTypeFilter)
            {
                return true;
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
