using System;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    /// <summary>
    /// Expects a double converted to DoubleSearchResults.  The DoubleSearchResults provide
    /// all the information this converter needs; it just checks the boolean value.
    /// 
    /// Use to set the dock value of the header items control, such that each item is
    /// docked to the bottom when they can't all fit on a single row, and to the right
    /// otherwise.
    /// </summary>
    public class HeaderWidthToDockConverter : PixelSearchWrapConverter
    {
        public override object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return RequiresWrap(value) ?  Dock.Bottom : Dock.Right;
        }
    }
}
