/*
 * Compares a bound VideoAspectRatioMode with the mode given as the converter parameter, producing
 * true on a match. ConvertBack turns true into the parameter's mode and false into the other of
 * the two modes.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    /// <summary>
    /// <para>
    /// Converts a <see cref="VideoAspectRatioMode"/> value
    /// into a bool.
    /// </para>
    /// </summary>
    public class VideoAspectRatioToBoolConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Both casts throw if the parameter or value is not a VideoAspectRatioMode; unboxing
            // null throws as well.
            var testMode = (VideoAspectRatioMode)parameter;
            var currentMode = (VideoAspectRatioMode)value;

            return testMode == currentMode;
        }

        public virtual object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var testMode = (VideoAspectRatioMode)parameter;

            // Only two modes are considered, so any parameter that is not MaintainAspectRatio is
            // paired with MaintainAspectRatio.
            var otherMode = testMode == VideoAspectRatioMode.MaintainAspectRatio
                                ? VideoAspectRatioMode.StretchToFit
                                : VideoAspectRatioMode.MaintainAspectRatio;

            // Example: with parameter StretchToFit, true returns StretchToFit and false returns
            // MaintainAspectRatio.
            if ((bool)value)
            {
                return testMode;
            }
            else
            {
                return otherMode;
            }
        }
    }
}
