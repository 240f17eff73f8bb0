/*
 * WPF value converter that turns a server connection bandwidth value into display text: a number
 * fixed in code followed by a localized unit. Conversion back is not supported and throws.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Enum;

namespace Dranetia.Phoenix.UI.Login.Converters
{
    public class BandwidthToTextConverter : IValueConverter
    {
        [Localizable(false)]
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Anything that is not a bandwidth value, including null, yields the fixed text
            // Unknown rather than throwing.
            if (!(value is ServerConnectionBandwidth bandwidth))
                return "Unknown";

            switch (bandwidth)
            {
                case ServerConnectionBandwidth.Speed512Kbps:
                    // Only the unit suffix comes from localized resources, so Speed512Kbps renders
                    // as 512, a space, then the localized Kbps string.
                    return $"512 {PhoenixStrings.Kbps}";
                case ServerConnectionBandwidth.Speed1Mbps:
                    return $"1 {PhoenixStrings.Mbps}";
                case ServerConnectionBandwidth.Speed5Mbps:
                    return $"5 {PhoenixStrings.Mbps}";
                case ServerConnectionBandwidth.Speed10Mbps:
                    return $"10 {PhoenixStrings.Mbps}";
                case ServerConnectionBandwidth.Speed50Mbps:
                    return $"50 {PhoenixStrings.Mbps}";
                case ServerConnectionBandwidth.Speed100Mbps:
                    return $"100 {PhoenixStrings.Mbps}";
                case ServerConnectionBandwidth.Speed1Gbps:
                    return $"1 {PhoenixStrings.Gbps}";
                case ServerConnectionBandwidth.Speed10Gbps:
                    return $"10 {PhoenixStrings.Gbps}";
                // Values outside the eight listed members also fall back to Unknown.
                default:
                    return "Unknown";
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
