/*
 * Maps each VideoQuality value to its localized tooltip text from PhoenixStrings. The cases match
 * the image converter, but unknown values leave the tooltip unchanged instead of clearing it.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class VideoQualityToTooltipConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws for a null or non-VideoQuality value. The case order does
            // not matter, because each case matches a single value.
            switch ((VideoQuality) value)
            {
                case VideoQuality.Nothing:
                    return PhoenixStrings.VideoQualityNoVideoTooltip;
                case VideoQuality.JpegThumbnail:
                    return PhoenixStrings.VideoQualityJpegThumbnailTooltip;
                case VideoQuality.JpegStreaming:
                    return PhoenixStrings.VideoQualityJpegStreamingTooltip;
                case VideoQuality.Secondary:
                    return PhoenixStrings.VideoQualitySecondaryStreamTooltip;
                case VideoQuality.Tertiary:
                    return PhoenixStrings.VideoQualityTertiaryStreamTooltip;
                case VideoQuality.D1:
                    return PhoenixStrings.VideoQualityD1StreamTooltip;
                case VideoQuality.SIF:
                    return PhoenixStrings.VideoQualitySIFStreamTooltip;
                default:
                    // Unlike VideoQualityToImageConverter, which returns null here, an unknown
                    // quality keeps the previous tooltip.
                    return Binding.DoNothing;
            }
        }
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
