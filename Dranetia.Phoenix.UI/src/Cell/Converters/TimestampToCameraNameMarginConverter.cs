/*
 * Computes the margin of a cell's camera name label so the name leaves room for the timestamp
 * drawn beside it. The right margin is the measured width of either the widest expected timestamp
 * text or the live label, in the label's own font, plus a fixed buffer.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Converters;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.DataTypes;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Cell.Controls;
using Dranetia.Phoenix.UI.Cell.Helpers;
using NodaTime;
using System;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    public class TimestampToCameraNameMarginConverter : IMultiValueConverter
    {
        private const int RIGHT_MARGIN_BUFFER = 12;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Malformed or not-yet-resolved inputs leave the current margin in place instead of
            // throwing. Only the first four values are required.
            if (values.Length < 4 || !(values[0] is bool) || !(values[1] is Instant) || !(values[2] is CellCameraNameLabel)|| !(values[3] is bool))
            {
                return Binding.DoNothing;
            }

            var isLive = (bool)values[0];
            var liveTimestampIsVisible = (bool)values[3];
            // The fifth and sixth values are optional and default to false when absent.
            var useLiveLabelForTimestamp = values.ExtractValue(4, false);
            var isTimestampCollapsed = values.ExtractValue(5, false);

            // Using the live label for the timestamp forces the live-label text to be measured
            // whenever the cell is live.
            if (useLiveLabelForTimestamp)
            {
                liveTimestampIsVisible = true;
            }

            //this instant represents the largest timestamp possible, it is for the purpose of calculating the margin
            Instant instantBufferStamp = Instant.FromUtc(2000, 12, 30, 12, 59);
            // Shifting back by the local UTC offset makes the reference instant show this same
            // clock reading once it is converted to the local zone.
            instantBufferStamp = instantBufferStamp.PlusTicks(-DateTimeZoneProviderWrapper.Instance.GetSystemDefault().GetUtcOffset(instantBufferStamp).Ticks);

            CellCameraNameLabel cellCameraNameLabel = (CellCameraNameLabel)values[2];

            // A collapsed timestamp needs no room, so the right margin drops to zero, while the
            // left margin is always the buffer.
            int rightMargin = isTimestampCollapsed ? 0 : GetRightMargin(isLive, liveTimestampIsVisible, instantBufferStamp, cellCameraNameLabel.dataSourceNameTextBlock, culture);

            return new Thickness(RIGHT_MARGIN_BUFFER, 0, rightMargin, 0);
        }

        private static int GetRightMargin(bool isLive, bool useLiveLabelForTimestamp, Instant timestamp, TextBlock cellCameraName, CultureInfo culture)
        {
            var converter = new LocalTimestampLabelValueConverter();
            // Live cells with the live label shown measure that label. Otherwise the reference
            // instant is formatted as a local timestamp, so the width matches the widest clock
            // reading.
            string formattedTimestamp = (isLive && useLiveLabelForTimestamp)
                 ? PhoenixStrings.VideoCellLiveTimestamp
                 : (string)converter.Convert(timestamp, typeof(string), null, culture);

            if (formattedTimestamp.HasValue())
            {
                FormattedText ft = cellCameraName.GetFormattedText(formattedTimestamp);

                // The width is truncated, not rounded: for example, 57.8 pixels gives 57 + 12 =
                // 69.
                return (int)(ft.WidthIncludingTrailingWhitespace) + RIGHT_MARGIN_BUFFER;
            }
            Log.Debug("Timestamp is null. Can not calculate right margin.");

            // With no text to measure, only the buffer is reserved.
            return RIGHT_MARGIN_BUFFER;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
