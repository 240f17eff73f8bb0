using Dranetia.Phoenix.Common.Converters;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.NumericExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Video;
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Cell.Analytics
{
    /// <summary>
    /// Provides a converter to be used when calculating a scale transform to be applied to any counter overlay content (i.e the "4-quadrant" architectural overlay providing current event counts, upper right corner overlay content. 
    /// </summary>
    /// <remarks>Element tags are not scaled due to UDP delivering a 1080p-oriented target adorner dimension set prior to un-normalizing for any encoded stream rotation. Overlay diplsay was previously 
    /// determined by first counter overlay element's "ActualWidth" and "ActualHeight" which would return the 1080p-oriented dimension set, and render the overlay content floating adage the horizontal "black bars" as opposed 
    /// to the under-normallized display region.</remarks>
    public class CounterOverlaysScaleTransformConverter : ConverterBase, IMultiValueConverter
    {
        /// <summary>
        /// Bound values are read in fixed order: aspect mode, window width, window height,
        /// rotation, viewport size, video aspect ratio. The parameter "ScaleX" (any case) selects
        /// horizontal scale; any other value gives vertical.
        /// </summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (!Validate(values, 6))
            {
                return Binding.DoNothing;
            }

            try
            {
                int bindableParameterIdx = 0;
                VideoAspectRatioMode aspectRatioMode = values.ExtractValue<VideoAspectRatioMode>(bindableParameterIdx++);
                double windowWidth = values.ExtractValue<double>(bindableParameterIdx++);
                double windowHeight = values.ExtractValue<double>(bindableParameterIdx++);
                VideoRotation streamRotation = values.ExtractValue<VideoRotation>(bindableParameterIdx++);
                Size viewportRenderSize = values.ExtractValue<Size>(bindableParameterIdx++);
                double videoAspectRatio = values.ExtractValue<double>(bindableParameterIdx++);

                bool isHorizontalScaleConverter = string.Equals(parameter.ToString(), "ScaleX", StringComparison.OrdinalIgnoreCase);
                // A quarter-turn swaps which viewport side matches the horizontal overlay axis.
                bool isStreamRotated = streamRotation == VideoRotation.Rotate90 || streamRotation == VideoRotation.Rotate270;

                // A zero or negative ratio or an empty viewport would give a meaningless or
                // infinite scale, so the binding is left unchanged.
                if (videoAspectRatio <= 0 || viewportRenderSize.IsEmpty)
                {
                    return Binding.DoNothing;
                }

                // If asked for a horizontal scale, pass the views width
                // If asked for a vertical scale, pass the views height
                // Same process applies for in/out of rotated views.
                double viewPortDimension;
                if (isHorizontalScaleConverter)
                {
                    viewPortDimension = isStreamRotated ? viewportRenderSize.Height : viewportRenderSize.Width;
                }
                else
                {
                    viewPortDimension = isStreamRotated ? viewportRenderSize.Width : viewportRenderSize.Height;
                }

                // Prevents dividing by zero or by a negative size below.
                if (!viewPortDimension.IsPositiveValue())
                {
                    return Binding.DoNothing;
                }

                // Example: drawing width 960 over viewport width 1920 gives ScaleX 0.5.
                var scale = GetOverlayDrawingDimension
                (
                    new Size(windowWidth, windowHeight),
                    videoAspectRatio,
                    isStreamRotated,
                    aspectRatioMode,
                    isHorizontalScaleConverter
                ) / viewPortDimension;
                return scale;
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                return Binding.DoNothing;
            }
        }

        /// <summary>
        /// Returns the width or height the letterboxed video occupies inside the window, so
        /// overlays follow the picture and not the black bars.
        /// </summary>
        private double GetOverlayDrawingDimension(Size windowSize, double videoAspectRatio, bool isRotated, VideoAspectRatioMode aspectRatioMode, bool useHorizontalDimension)
        {
            // When stream aspect ratio mode is <number>:1 or 1:<number>, HudHost is directly scaled to fill parent container.
            // So we can just return either width or height from windowSize parameter.
            if (aspectRatioMode == VideoAspectRatioMode.Exact)
            {
                return useHorizontalDimension
                    ? windowSize.Width
                    : windowSize.Height;
            }

            double windowSizeWidth = windowSize.Width;
            double windowSizeHeight = windowSize.Height;
            // A zero window height yields infinity or NaN here; there is no guard.
            double windowSizeAspectRatio = windowSizeWidth / windowSizeHeight;

            // Only the ratio matters; the fixed height cancels out in the fit below.
            double streamHeight = 2160d;
            double streamWidth = streamHeight * videoAspectRatio;

            // FIX until server will send correct stream width and height
            if (isRotated)
            {
                // After rotation, width and height swap and the ratio inverts, for example 16:9
                // becomes 9:16.
                var tmp = streamHeight;
                streamHeight = streamWidth;
                streamWidth = tmp;
                videoAspectRatio = streamWidth / streamHeight;
            }

            double targetDrawingDimensionWidth, targetDrawingDimensionHeight;
            // A window wider than the video fits by height, leaving bars at the sides. Example:
            // window 1000x400, ratio 16/9: width 400*16/9 ≈ 711, height 400.
            if (windowSizeAspectRatio > videoAspectRatio)
            {
                targetDrawingDimensionWidth = streamWidth * (windowSizeHeight / streamHeight);
                targetDrawingDimensionHeight = windowSizeHeight;
            }
            else
            {
                targetDrawingDimensionWidth = windowSizeWidth;
                targetDrawingDimensionHeight = streamHeight * (windowSizeWidth / streamWidth);
            }

            return useHorizontalDimension ? targetDrawingDimensionWidth : targetDrawingDimensionHeight;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
