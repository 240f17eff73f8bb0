using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    /// <summary>
    /// Used to determine how many columns to add to the UI when adding new tabs
    /// </summary>
    public class ColumnCalculator: IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The cast applies to the double before dividing, so the fraction is truncated first;
            // 370.0 gives 370 / 120 = 3 columns.
            return (int) (double) value/120;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

    }
}
