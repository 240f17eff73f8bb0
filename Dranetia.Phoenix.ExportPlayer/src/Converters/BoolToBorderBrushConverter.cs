using System;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.ExportPlayer.Converters
{
    /// <summary> An implementation of IValueConverter that converts a bool to a border brush.  </summary>
    public sealed class BoolToBorderBrushConverter : IValueConverter
    {
        /// <summary> Converts a bool to the active or the inactive brush. </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
        {
            // Brushes are resolved on the first conversion rather than at construction, then kept
            // for the life of this converter instance.
            if (activeBrush == null)
            {
                activeBrush = (Brush)Application.Current.FindResource("ColorActiveABrush");
            }

            if (inactiveBrush == null)
            {
                inactiveBrush = (Brush)Application.Current.FindResource("ColorD1Brush");
            }

            // The cast throws on null or on a non-bool value, so the binding must always supply a
            // bool.
            if (! (bool)value)
            {
                return inactiveBrush;
            }

            return activeBrush;
        }

        /// <summary> Converting a result value back into the original type is not supported.  </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo cultureInfo)
        {
            throw new NotImplementedException();
        }

        private Brush activeBrush;
        private Brush inactiveBrush;
    }
}
