using System;
using System.Globalization;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Converters
{
    /// <summary>
    /// The screen display mode a tab window is dragged in: "SingleTouch" while single-touch tabbing is on,
    /// otherwise "None".
    /// </summary>
    public class SingleTouchToScreenDisplayModeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? "SingleTouch" : "None";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
