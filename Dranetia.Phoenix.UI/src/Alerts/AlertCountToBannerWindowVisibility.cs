/*
 * A WPF multi-value converter that decides whether the alerts banner window shows, given the count
 * of expanded items and the view over them.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.UI.Alerts.Models;

namespace Dranetia.Phoenix.UI.Alerts
{
    public class AlertCountToBannerWindowVisibility : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings that are still unresolved, or a wrong number of values, hide the window
            // rather than throw.
            if (values.Length != 2 || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue)
            {
                return Visibility.Collapsed;
            }

            if ((int)values[0] == 0)
            {
                return Visibility.Collapsed;
            }

            // The second value must be a ListCollectionView whose source is an AlertList; any
            // other type throws InvalidCastException.
            var configuration = (AlertList)((ListCollectionView)values[1]).SourceCollection;

            // Even with items present, the window stays hidden unless the list reports at least
            // one popup banner.
            return configuration.PopupBannerCount == 0
                ? Visibility.Collapsed
                : Visibility.Visible;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
