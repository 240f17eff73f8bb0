/*
 * Turns two GPU acceleration flags, configured and active, into one of three stats labels. When
 * acceleration is not configured, the active flag is ignored; otherwise the active flag decides
 * between enabled-and-active and enabled-but-inactive. Unset bindings leave the target unchanged,
 * and exactly two values are required.
 */
using Dranetia.Phoenix.Common.Resources;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    [ExcludeFromCodeCoverage]
    public class VideoStatsGpuAccelerationConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 2)
            {
                throw new ArgumentException($"{nameof(VideoStatsGpuAccelerationConverter)} requires two value parameters.");
            }

            if (values.Any(p => p == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            // Both values are unboxed directly, so a null or non-bool value throws.
            bool gpuAccelerationConfigured = (bool)values[0];
            bool gpuAccelerationActive = (bool)values[1];

            // This check comes first, so configured false with active true still shows the
            // disabled label.
            if (!gpuAccelerationConfigured)
                return PhoenixStrings.VideoStatsGpuAccelerationDisabled;
            if (gpuAccelerationActive)
                return PhoenixStrings.VideoStatsGpuAccelerationEnabledAndActive;
            else
                return PhoenixStrings.VideoStatsGpuAccelerationEnabledButInactive;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
