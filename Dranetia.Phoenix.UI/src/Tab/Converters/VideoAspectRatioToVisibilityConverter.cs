/*
 * Reuses the aspect-ratio comparison of the base converter, but shows a match as Visible and
 * anything else as Collapsed. In both directions, bad input is caught and logged.
 */
using System;
using System.Globalization;
using System.Windows;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    /// <summary>
    /// Converts a VideoAspectRatio<see cref="DataTypes.Video.VideoAspectRatioMode" /> to a <see cref="Visibility" />
    /// </summary>
    public class VideoAspectRatioToVisibilityConverter : VideoAspectRatioToBoolConverter
    {
        /// <summary>
        /// Fixed values: a match is always Visible and a mismatch is always Collapsed.
        /// </summary>
        public Visibility MatchedVisibility
        {
            get { return Visibility.Visible; }
        }

        public Visibility UnmatchedVisibility
        {
            get { return Visibility.Collapsed; }
        }

        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            try
            {
                // If the base casts throw, the exception is logged and the result is Collapsed,
                // the same as a mismatch.
                if ((bool)base.Convert(value, targetType, parameter, culture))
                {
                    return MatchedVisibility;
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            return UnmatchedVisibility;
        }

        public override object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var current = false;
            try
            {
                // Only Visible counts as a match. Hidden, Collapsed, or a value that fails the
                // cast all leave current false, so the base returns the other mode.
                current = MatchedVisibility == (Visibility)value;
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
            return base.ConvertBack(current, targetType, parameter, culture);
        }
    }
}
