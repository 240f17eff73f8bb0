/*
 * Formats display jitter as the percentage of late frames followed by their average lateness in
 * milliseconds. Null or unset input leaves the target unchanged. When there are no late frames, or
 * the lateness is under one millisecond, the none label is shown.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Video;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    [ExcludeFromCodeCoverage]
    public class VideoStatsDisplayJitterToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue)
            {
                return Binding.DoNothing;
            }

            DisplayJitter displayJitter = (DisplayJitter)value;
            // Integer division truncates: 2500 µs gives 2 ms, and 999 µs gives 0, which the check
            // below treats as no jitter.
            int msec = displayJitter.AvgFrameLatenessInUSec / 1000;
            if (displayJitter.LateFramesRatio == 0 || msec == 0 /* 0.x ms == 0 */)
            {
                return PhoenixStrings.VideoStatsDisplayJitterNone;
            }

            // Example: a ratio of 0.125 becomes 12.5, printed as "12.5%" with at most two
            // decimals, followed by " @ " and the millisecond text.
            float percent = displayJitter.LateFramesRatio * 100;

            return string.Format("{0:0.##}%", percent) + " @ " + string.Format(PhoenixStrings.AbbrevMillisecondsFormat, msec);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
