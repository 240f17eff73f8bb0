/*
 * Sizes a grid row from an expanded flag. True gives the row one star of the remaining space,
 * false shrinks it to its content with Auto, and a non-bool value leaves the row unchanged.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Core.Converters {
    public class MissionControlIsExpandedToRowHeightConverter : IValueConverter {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) {
            if (value is bool) {
                return (bool)value ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
            }

            return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) {
            throw new NotImplementedException();
        }
    }
}
