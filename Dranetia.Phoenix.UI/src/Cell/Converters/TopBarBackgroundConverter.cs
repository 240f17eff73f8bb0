/*
 * Returns the top bar background: the overlay brush when the cell has video controls or the mouse
 * is over it, and transparent otherwise.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    public class TopBarBackgroundConverter : IMultiValueConverter
    {
        /// <summary>
        /// Static, so it is resolved once on first use; a missing or non-Brush resource makes the
        /// type fail to initialise.
        /// </summary>
        private static readonly Brush OVERLAY_BACKGROUND_BRUSH = (Brush) Application.Current.FindResource("TopOverlayBarBackgroundBrush");

        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With no unset value, values[0] and values[1] must be bools or the casts throw.
            if (values.Any(val => val == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            var hasVideoControls = (bool) values[0];
            var mouseOver = (bool) values[1];

            if (hasVideoControls)
            {
                return OVERLAY_BACKGROUND_BRUSH;
            }

            // Example: no video controls and mouse not over gives transparent; mouse over gives
            // the overlay.
            if (!mouseOver)
            {
                return Brushes.Transparent;
            }

            return OVERLAY_BACKGROUND_BRUSH;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
