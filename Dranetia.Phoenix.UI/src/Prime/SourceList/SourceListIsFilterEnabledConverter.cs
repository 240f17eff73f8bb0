/*
 * Multi-value converter that reports whether any source list filter is active. It reads the
 * binding values in a fixed order and returns true at the first one that is set, or false if none
 * is. The order is search text, favorite count, system filter, then bookmark, on-screen, recorded,
 * PTZ, tn and alarm counts, so the XAML bindings must list them in that order.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Model;
using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class SourceListIsFilterEnabledConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // valueIndex advances after each read, so inserting or removing a binding shifts every
            // later position.
            int valueIndex = 0;
            var searchText = values.ExtractValue<string>(valueIndex++);
            if (searchText.HasValue())
            {
                return true;
            }

            // Counts are tested with greater than zero, so zero or negative values mean that
            // filter is off.
            var favoriteCount = values.ExtractValue<int>(valueIndex++);
            if (favoriteCount > 0)
            {
                return true;
            }

            var systemFilter = values.ExtractValue<SystemFilterModel>(valueIndex++);
            // A null system filter, or one whose Id is "0", counts as no filter.
            if (systemFilter != null && systemFilter.Id != "0")
            {
                return true;
            }

            var bookmarkCount = values.ExtractValue<int>(valueIndex++);
            if (bookmarkCount > 0)
            {
                return true;
            }

            var onScreenCount = values.ExtractValue<int>(valueIndex++);
            if (onScreenCount > 0)
            {
                return true;
            }

            var recordedCount = values.ExtractValue<int>(valueIndex++);
            if (recordedCount > 0)
            {
                return true;
            }

            var ptzCount = values.ExtractValue<int>(valueIndex++);
            if (ptzCount > 0)
            {
                return true;
            }

            var tnCount = values.ExtractValue<int>(valueIndex++);
            if (tnCount > 0)
            {
                return true;
            }

            var alarmCount = values.ExtractValue<int>(valueIndex++);
            if (alarmCount > 0)
            {
                return true;
            }

            return false;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
