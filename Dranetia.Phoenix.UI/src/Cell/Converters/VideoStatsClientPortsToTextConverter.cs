/*
 * Shows a stream's client port range as "min-max" in the video stats, for example 5000-5001.
 * Without a VideoDetail or its Url the target is left unchanged. When a transport is set and both
 * ports are positive, the range is shown; otherwise an unknown label is shown.
 */
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Tucson.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    [ExcludeFromCodeCoverage]
    public class VideoStatsClientPortsToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var videoDetail = value as VideoDetail;
            if (videoDetail == null || videoDetail.Url == null)
            {
                return Binding.DoNothing;
            }

            // Transport.None, or a port of zero or less, falls through to the unknown label.
            if (videoDetail.Transport != Transport.None && videoDetail.ClientPortMin > 0 && videoDetail.ClientPortMax > 0)
            {
                return $"{videoDetail.ClientPortMin}-{videoDetail.ClientPortMax}";
            }

            return PhoenixStrings.VideoStatsStreamInfoUnknown;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
