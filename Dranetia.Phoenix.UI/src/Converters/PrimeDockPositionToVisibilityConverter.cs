using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Converters
{
    /// <summary>
    /// Shows a tab window's dock button unless the side panel is at <see cref="CollapsedWhen"/>: the
    /// dock-right button hides once the panel is docked right, the undock button while it is not docked.
    /// </summary>
    public class PrimeDockPositionToVisibilityConverter : IValueConverter
    {
        public PrimeDockPosition CollapsedWhen { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is PrimeDockPosition position && position == CollapsedWhen ? Visibility.Collapsed : Visibility.Visible;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
