/*
 * Compares a bound VideoQuality with the quality given as the converter parameter. In the back
 * direction, only a true value writes the parameter's quality back.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class VideoQualityToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both casts throw if the parameter or value is not a VideoQuality.
            var testMode = (VideoQuality)parameter;
            var currentMode = (VideoQuality)value;

            return testMode == currentMode;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if ((bool)value)
            {
                return (VideoQuality)parameter;
            }
            // A false value leaves the source unchanged instead of choosing another quality.
            return Binding.DoNothing;
        }
    }
}
