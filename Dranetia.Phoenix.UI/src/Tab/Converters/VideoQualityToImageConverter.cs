/*
 * Maps each VideoQuality value to its small indicator image. The seven images are static, so they
 * are read from the application resources once, on first use of the type, and shared by every
 * instance. Unknown values give no image.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Tab.Converters
{
    public class VideoQualityToImageConverter : IValueConverter
    {
        /// <summary>
        /// The "as DrawingImage" cast gives null when a key is missing or refers to a different
        /// image type. That quality then shows no indicator.
        /// </summary>
        private static DrawingImage NoVideoIcon { get; } = Application.Current.Resources["NoVideo14x14TabIndicator"] as DrawingImage;
        private static DrawingImage JpegThumbnailIcon { get; } = Application.Current.Resources["JpegThumbnail14x14TabIndicator"] as DrawingImage;
        private static DrawingImage JpegStreamingIcon { get; } = Application.Current.Resources["JpegStreaming14x14TabIndicator"] as DrawingImage;
        private static DrawingImage SifStreamIcon { get; } = Application.Current.Resources["ViewCif14x14Mode3AImage"] as DrawingImage;
        private static DrawingImage D1StreamIcon { get; } = Application.Current.Resources["ViewD114x14Mode3AImage"] as DrawingImage;
        private static DrawingImage SecondaryStreamIcon { get; } = Application.Current.Resources["View214x14B3Image"] as DrawingImage;
        private static DrawingImage TertiaryStreamIcon { get; } = Application.Current.Resources["View314x14B3Image"] as DrawingImage;

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The unboxing cast throws for a null or non-VideoQuality value.
            switch ((VideoQuality)value)
            {
                case VideoQuality.Nothing:
                    return NoVideoIcon;
                case VideoQuality.JpegThumbnail:
                    return JpegThumbnailIcon;
                case VideoQuality.JpegStreaming:
                    return JpegStreamingIcon;
                case VideoQuality.SIF:
                    return SifStreamIcon;
                case VideoQuality.D1:
                    return D1StreamIcon;
                case VideoQuality.Secondary:
                    return SecondaryStreamIcon;
                case VideoQuality.Tertiary:
                    return TertiaryStreamIcon;
                default:
                    // Values outside the listed cases clear the image.
                    return null;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
