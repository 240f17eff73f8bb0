using Dranetia.Phoenix.Common.Resources;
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
    public class VideoStatsUriToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var videoDetail = value as VideoDetail;
            if (videoDetail == null || videoDetail.Url == null)
            {
                return PhoenixStrings.VideoStatsSourceUnknown;
            }

            Uri uri = videoDetail.Url;
            if (uri == null)
            {
                return string.Empty;
            }

            if (uri.IsFile)
            {
                // For a file URI ending in "/", the last segment is that final directory name with
                // its trailing slash, such as "video/".
                return uri.Segments.Last();
            }

            return uri.Host;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
