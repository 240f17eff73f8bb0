/*
 * Describes a stream's transport for the stats. The text starts with the URL scheme in upper case,
 * for example "RTSP", and can have the transport's description appended. The converter parameter
 * turns that suffix on only when Convert.ToBoolean gives true for it, as it does for a bool true
 * or the string "True".
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Tucson.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    [ExcludeFromCodeCoverage]
    public class VideoStatsTransportToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var videoDetail = value as VideoDetail;
            if (videoDetail == null || videoDetail.Url == null)
            {
                // A missing VideoDetail or Url yields an unknown label here rather than
                // Binding.DoNothing.
                return PhoenixStrings.VideoStatsTransportUnknown;
            }

            // ToUpper uses the current culture.
            var str = new StringBuilder(videoDetail.Url.Scheme.ToUpper());

            Transport transport = videoDetail.Transport;
            // A null parameter converts to false, while a string other than "True" or "False"
            // makes Convert.ToBoolean throw FormatException.
            if (transport != Transport.None && System.Convert.ToBoolean(parameter))
            {
                string transportDescription = transport.GetDescription();
                str.Append(" " + transportDescription);
            }

            return str.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
