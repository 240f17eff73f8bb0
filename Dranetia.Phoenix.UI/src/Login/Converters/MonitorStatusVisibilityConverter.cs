/*
 * Converter that shows an element only when a monitor's connection state is Connected, and
 * collapses it for null or any other state. Conversion back throws.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.UI.Tucson.Core.Configuration;

namespace Dranetia.Phoenix.UI.Login.Converters
{
    public class MonitorStatusVisibilityConverter : IValueConverter
    {
        #region INTERFACE IMPLEMENTATION

        /// <summary>
        /// It is visible when the connection to a monitor is good
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            Visibility convertedVisibility;
            // Null is checked first because the cast below unboxes the value, which must otherwise
            // be a boxed ConnectionState.
            if (value == null)
                convertedVisibility = Visibility.Collapsed;
            else if ((ConnectionState)value == ConnectionState.Connected)
                convertedVisibility = Visibility.Visible;
            else
                convertedVisibility = Visibility.Collapsed;

            return convertedVisibility;
        }

        public object ConvertBack(object value, Type targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion INTERFACE IMPLEMENTATION
    }
}
