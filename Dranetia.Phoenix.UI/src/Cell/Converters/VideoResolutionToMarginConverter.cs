/*
 * Computes the margin that letterboxes or pillarboxes video inside its container. From container
 * width, height, the video aspect ratio, aspect mode and rotation, it returns equal side margins
 * when the container is too wide, or equal top and bottom margins when it is too tall. Stretch
 * mode, unset inputs and exact fits give zero margin.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Cell.Converters
{
    public class VideoResolutionToMarginConverter : IMultiValueConverter
    {
        private static readonly Thickness DEFAULT_MARGIN = new Thickness(0);

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Fewer than five values, or any of the first five unset, gives zero margin.
            if (values.Length < 5 || values[0] == DependencyProperty.UnsetValue || values[1] == DependencyProperty.UnsetValue
                || values[2] == DependencyProperty.UnsetValue || values[3] == DependencyProperty.UnsetValue || values[4] == DependencyProperty.UnsetValue)
                return DEFAULT_MARGIN;

            // The idx++ reads fix the input order: width, height, aspect ratio, aspect mode,
            // rotation.
            int idx = 0;
            double width = (double)values[idx++];
            double height = (double)values[idx++];
            double aspectRatio = (double)values[idx++];
            VideoAspectRatioMode aspectMode = values.ExtractValue(idx++, VideoAspectRatioMode.AspectRatioNaturalResolution);
            VideoRotation rotation = values.ExtractValue(idx++, VideoRotation.Rotation000);

            // If the video size is supposed to stretch to fill it's parent, just return zero margin (no adjustment needed)
            if (aspectMode == VideoAspectRatioMode.StretchToFillInOriginalWindow)
                return DEFAULT_MARGIN;

            // A quarter turn swaps the video's sides, so 16:9 (about 1.778) becomes 0.5625.
            if (rotation == VideoRotation.Rotation270 || rotation == VideoRotation.Rotation090)
                aspectRatio = 1.0 / aspectRatio;

            double widthAsPerHeight = height;
            double widthAsPerHeightAspect = widthAsPerHeight * aspectRatio;
            // Example: width 800, height 300, ratio 16/9 fits video 533.3 wide, giving about 133.3
            // on each side.
            double widthMargin = (width - widthAsPerHeightAspect) / 2;
            if (widthMargin > 0)
                return new Thickness(widthMargin, 0, widthMargin, 0);

            double heightAsPerWidth = width;
            // Example: width 400, height 400, ratio 16/9 makes the side margin negative; height
            // 400 / 1.778 = 225, so top and bottom get 87.5.
            double heightAsPerWidthAspect = heightAsPerWidth / aspectRatio;
            double heightMargin = (height - heightAsPerWidthAspect) / 2;
            if (heightMargin > 0)
                return new Thickness(0, heightMargin, 0, heightMargin);

            // Both margins are zero or negative only when the video fits the container exactly.
            return DEFAULT_MARGIN;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
