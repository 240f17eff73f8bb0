/*
 * Shows the acknowledge-all button only when the alerts view mode is ACKNOWLEDGABLE_BANNER_WINDOW
 * and collapses it for every other mode.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Alerts.Converters
{
    public class ViewModeToAcknowledgeAllButtonVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is AlertsViewMode)
            {
                return (AlertsViewMode) value == AlertsViewMode.ACKNOWLEDGABLE_BANNER_WINDOW
                    ? Visibility.Visible
                    : Visibility.Collapsed;
            }

            // Any value that is not an AlertsViewMode, null included, throws. The converter
            // parameter is not inspected.
            throw new ArgumentException("value and parameter must both be of type AlertsViewMode");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
