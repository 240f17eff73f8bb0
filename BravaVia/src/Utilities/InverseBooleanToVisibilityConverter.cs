/*
 * Maps a bound boolean to an inverted Visibility: true collapses the element, while false or null
 * shows it. Only this one-way direction is supported, since ConvertBack throws.
 */
using System;
using System.Windows;
using System.Windows.Data;

namespace BravaVia.Utilities
{
    public class InverseBooleanToVisibilityConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            Visibility result = Visibility.Visible;

            // Null keeps the default Visible; any other value must be a boxed bool for the cast to
            // succeed.
            if (value != null)
                result = ((bool)value) == true ? Visibility.Collapsed : Visibility.Visible;

            return result;
        }
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
