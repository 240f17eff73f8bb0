/*
 * Produces the encoding text for the video stats from a VideoDetail, for example "H.264", or
 * "H.264 (Main)" when an encoding profile is present. GetEncodingText maps four known codecs to
 * fixed names and anything else to a localized unknown label. Input that is not a VideoDetail
 * leaves the target unchanged.
 */
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Tucson.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    [ExcludeFromCodeCoverage]
    public class VideoStatsEncodingToTextConveter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var videoDetail = value as VideoDetail;
            if (videoDetail == null)
            {
                return Binding.DoNothing;
            }

            string encodingText = GetEncodingText(videoDetail.Encoding);
            string encodingProfile = videoDetail.EncodingProfile;

            // A null or empty profile leaves out the parentheses entirely.
            if (string.IsNullOrEmpty(encodingProfile))
            {
                return encodingText;
            }

            return encodingText + " (" + encodingProfile + ")";
        }

        private string GetEncodingText(VideoEncoding encoding)
        {
            switch (encoding)
            {
                case VideoEncoding.H264:
                    return "H.264";

                case VideoEncoding.H265:
                    return "H.265";

                case VideoEncoding.Mpeg4:
                    return "MPEG-4";

                case VideoEncoding.Jpeg:
                    // Jpeg shows the enum member's name, so renaming that member changes the
                    // displayed text.
                    return VideoEncoding.Jpeg.ToString();
            }

            // Reached for any encoding not matched above.
            return PhoenixStrings.VideoStatsEncodingUnknown;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
