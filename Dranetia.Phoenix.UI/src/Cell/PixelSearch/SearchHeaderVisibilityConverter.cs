/*
 * Binding converter that shows an element only while a bound operation status differs from the
 * status given as the converter parameter.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.UI.Cell.PixelSearch
{
    /// <summary>
    /// Compares 2 OperationStatus values, returning Visible when they differ.
    /// </summary>
    public class SearchHeaderVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var status = value as OperationStatus?;
            // The parameter must be a boxed OperationStatus; any other value, including null,
            // makes this unboxing throw.
            var enumParameter = (OperationStatus)parameter;

            // A null or non-status value collapses the element.
            return status.HasValue && status != enumParameter ? Visibility.Visible : Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
