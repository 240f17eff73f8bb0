/*
 * Chooses a cell's outer border brush from five bound flags. While a popup is open, only selection
 * matters. Otherwise a border appears only when the show flag is set, and a cell that is both
 * selected and digital is outlined before hover is considered.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.ExportPlayer.Converters
{
    public class OuterBorderColorConverter : IMultiValueConverter
    {
        /// <summary>
        /// These brushes are looked up when the converter is constructed, so an Application holding
        /// these resources must already exist.
        /// </summary>
        private readonly Brush _digitalPtzBorderBrush = Application.Current.FindResource("DigitalPtzBorderBrush") as Brush;
        private readonly Brush _transparentBrush = Application.Current.FindResource("TransparentBrush") as Brush;
        private readonly Brush _selectedBorderBrush = Application.Current.FindResource("CellSelectedBorderBrush") as Brush;
        private readonly Brush _playbackBorderBrush = Application.Current.FindResource("TransparentBrush") as Brush;

        /// <summary>
        /// The values come in the order selected, popupOpen, mouseOver, digital, show, and entries
        /// that are not bool count as false. For example, {false, false, true, true, true} skips
        /// the popup branch, is shown, is not selected, and is hovered and digital, so it returns
        /// _playbackBorderBrush.
        /// </summary>
        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value.Length != 5)
            {
                return DependencyProperty.UnsetValue;
            }

            // Values in array will be sent to converter in the order defined in the binding

            var selected = (value[0] as bool?) ?? false;

            var popupOpen = (value[1] as bool?) ?? false;
            if (popupOpen)
            {
                return selected ? _selectedBorderBrush : _transparentBrush;
            }


            var show = (value[4] as bool?) ?? false;
            if (!show)
            {
                return _transparentBrush;
            }

            var digital = (value[3] as bool?) ?? false;
            if (selected && digital)
            {
                return _digitalPtzBorderBrush;
            }

            var mouseOver = (value[2] as bool?) ?? false;
            if (!mouseOver)
            {
                return _transparentBrush;
            }

            return selected || digital
                ? _playbackBorderBrush
                : _transparentBrush;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
