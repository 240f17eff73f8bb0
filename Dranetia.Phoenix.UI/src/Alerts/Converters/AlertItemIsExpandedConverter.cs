/*
 * Turns four bound values into whether an alert item's expanded area shows. The values are an
 * expanded flag, a single-item flag, the item element and its index. The answer is a bool, or a
 * Visibility when the binding targets Visibility. An item expands only when the expanded flag is
 * set and it is either the only item or the last item in its items control.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.UI.Alerts.Converters
{
    public class AlertItemIsExpandedConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Values are read by position, so the binding must supply them in this order: expanded
            // flag, single-item flag, item element, item index. Each read passes its own fallback
            // default.
            var index = 0;
            var isExpanded = values.ExtractValue(index++, false);
            var hasSingleItem = values.ExtractValue(index++, false);
            var item = values.ExtractValue(index++, default(DependencyObject));
            var itemIndex = values.ExtractValue(index, 0);

            bool shouldExpand = false;
            if (isExpanded)
            {
                if (hasSingleItem)
                {
                    shouldExpand = true;
                }
                else if (item != null && item.IsLastItemInItemsControl(itemIndex))
                {
                    shouldExpand = true;
                }
            }

            if (targetType == typeof(Visibility))
            {
                return shouldExpand ? Visibility.Visible : Visibility.Collapsed;
            }

            return shouldExpand;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
