/*
 * Shows an element only for three situation types: admin user added, removed or modified. Matching
 * is exact and case-sensitive on the value's text, so null, empty or any other value collapses it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Alerts.Converters
{
    public class AlertPropertiesToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Any object is accepted, and its ToString result is what gets compared, so a
            // non-string value could still match.
            if (value == null || string.IsNullOrEmpty(value.ToString()))
            {
                return Visibility.Collapsed;
            }

            string situationType = value.ToString();
            if (situationType == "admin/user_added" || situationType == "admin/user_removed" || situationType == "admin/user_modified")
                return Visibility.Visible;
            else
                return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
