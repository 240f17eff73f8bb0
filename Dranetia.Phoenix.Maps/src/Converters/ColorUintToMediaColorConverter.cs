/*
 * WPF value converter between a packed uint colour and a Color. Convert passes a uint to
 * UnpackABGR, and ConvertBack passes a Color to PackABGR. Any other input type gives null in
 * either direction.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.Maps.Converters
{
    public class ColorUintToMediaColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is uint)
            {
                var ipColor = (uint)value;
                return ipColor.UnpackABGR();
            }

            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is Color)
            {
                Color color = (Color)value;
                return color.PackABGR();
            }

            return null;
        }
    }
}
