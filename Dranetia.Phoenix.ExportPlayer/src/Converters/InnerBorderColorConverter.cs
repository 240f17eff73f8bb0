/*
 * Chooses a cell's inner border brush from four bound flags, checked in a fixed order of priority:
 * drag-over first, then mouse-over, then the show flag, then digital.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.ExportPlayer.Converters {
    public class InnerBorderColorConverter : IMultiValueConverter
    {
        /// <summary>
        /// Any entry that is not a bool, including UnsetValue, counts as false. For example, {true,
        /// false, true, false} is digital, not shown, hovered and not dragging, so it returns
        /// _playbackBorderBrush.
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.Length != 4)
            {
                // A wrong count returns UnsetValue, so the bound property falls back to its
                // default or fallback value.
                return DependencyProperty.UnsetValue;
            }

            // Values in array will be sent to converter in the order defined in the binding

            var mouseOverDragging = (value[3] as bool?) ?? false;
            if (mouseOverDragging)
            {
                return _dragOverBrush;
            }

            var mouseOver = (value[2] as bool?) ?? false;
            if (!mouseOver)
            {
                return _normalBorderBrush;
            }

            var digital = (value[0] as bool?) ?? false;
            var show = (value[1] as bool?) ?? false;
            if (show)
            {
                return _digitalPtzBorderBrush;
            }

            return !digital
                ? _normalBorderBrush
                : _playbackBorderBrush;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// These brushes are resolved when the converter is constructed, so the resources must
        /// exist by then. FindResource throws for a missing key, and the as-cast gives null for a
        /// resource that is not a brush.
        /// </summary>
        private readonly Brush _digitalPtzBorderBrush = Application.Current.FindResource("DigitalPtzBorderBrush") as Brush;
        private readonly Brush _normalBorderBrush = Application.Current.FindResource("NormalBorderBrush") as Brush;
        private readonly Brush _playbackBorderBrush = Application.Current.FindResource("NormalBorderBrush") as Brush;
        private readonly Brush _dragOverBrush = Application.Current.FindResource("ColorActiveABrush") as Brush;
    }
}
