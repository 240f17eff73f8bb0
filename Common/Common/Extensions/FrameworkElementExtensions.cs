using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class FrameworkElementExtensions
    {
        /// <summary>
        /// The room the element takes in its row: its width plus its left and right margins; nothing
        /// when it is collapsed.
        /// </summary>
        public static double ActualWidthWithMargins(this FrameworkElement element)
        {
            if (element.Visibility == Visibility.Collapsed)
            {
                return 0;
            }

            return element.ActualWidth + element.Margin.Left + element.Margin.Right;
        }

        /// <summary>
        /// The room inside the border for its child: its width less its left and right padding.
        /// </summary>
        public static double ActualWidthMinusPadding(this Border border)
        {
            return border.ActualWidth - border.Padding.Left - border.Padding.Right;
        }

        /// <summary>
        /// The text laid out in the text block's font, to measure it.
        /// </summary>
        public static FormattedText GetFormattedText(this TextBlock textBlock, string text)
        {
            var typeface = new Typeface(textBlock.FontFamily, textBlock.FontStyle, textBlock.FontWeight, textBlock.FontStretch);
            return new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, textBlock.FlowDirection, typeface,
                textBlock.FontSize, textBlock.Foreground, VisualTreeHelper.GetDpi(textBlock).PixelsPerDip);
        }
    }
}
