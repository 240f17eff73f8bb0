using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Converters
{
    /// <summary>
    /// The width of the filler a tab window keeps beside its docked prime. Docking the prime
    /// widens the window by the prime's width, so the filler takes none and the tab content keeps
    /// its width.
    /// </summary>
    public class PrimeDockConverterToWidthMarginConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return 0d;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
