/*
 * Formats frame rates for the video stats from two bound values, a VideoDetail and a Framerates
 * object. DisplayMode selects the layout. RenderedOnly, the default, shows just the rendered rate
 * with "fps". ConfiguredAndRendered shows the configured, decoded and rendered rates separated by
 * commas. The calculating label is shown until the decoded rate reaches 0.1, or when a needed
 * object is missing.
 */
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Tucson.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    [ExcludeFromCodeCoverage]
    public class VideoStatsFrameratesToTextConverter : IMultiValueConverter
    {
        /// <summary>
        /// The only state the converter holds; Convert and GetFrameRates both branch on it.
        /// </summary>
        public VideoStatsFrameratesDisplayMode DisplayMode { get; set; } = VideoStatsFrameratesDisplayMode.RenderedOnly;

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (values == null || values.Length != 2)
            {
                throw new ArgumentException($"{nameof(VideoStatsFrameratesToTextConverter)} requires two value parameters.");
            }

            if (values.Any(p => p == DependencyProperty.UnsetValue))
            {
                return Binding.DoNothing;
            }

            // values[1] is checked first, so the calculating label wins even in the mode that also
            // needs values[0].
            Framerates framerates = values[1] as Framerates;
            if (framerates == null || framerates.DecodedFramerate < 0.1)
            {
                return PhoenixStrings.VideoStatsCalculating;
            }

            if (DisplayMode == VideoStatsFrameratesDisplayMode.ConfiguredAndRendered)
            {
                VideoDetail videoDetail = values[0] as VideoDetail;
                if (videoDetail == null)
                {
                    return PhoenixStrings.VideoStatsCalculating;
                }

                string configuredFrameRate = GetConfiguredFrameRate(videoDetail);
                string frameRates = GetFrameRates(framerates);

                // Example: configured 30, decoded 29.97 and rendered 29.5 give "30, 29.97, 29.5".
                return configuredFrameRate + ", " + frameRates;
            }

            return GetFrameRates(framerates);
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private string GetConfiguredFrameRate(VideoDetail videoDetail)
        {
            // "0.##" drops trailing zeros and keeps at most two decimals, so 15.0 gives "15" and
            // 7.5 gives "7.5".
            return string.Format("{0:0.##}", videoDetail.FrameRate);
        }

        private string GetFrameRates(Framerates framerates)
        {
            if (DisplayMode == VideoStatsFrameratesDisplayMode.ConfiguredAndRendered)
            {
                return string.Format("{0:0.##}, {1:0.##}", framerates.DecodedFramerate, framerates.RenderedFramerate);
            }
            else
            {
                // Example: a rendered rate of 24.996 rounds to "25fps".
                return string.Format("{0:0.##}fps", framerates.RenderedFramerate);
            }
        }
    }
}
