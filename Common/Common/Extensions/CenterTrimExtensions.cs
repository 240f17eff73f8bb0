using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace Dranetia.Phoenix.Common.Extensions
{
    /// <summary>
    /// Trims text in the middle ("This is a t...grow text method.") so that it fits a width; appended
    /// text is never trimmed. The untrimmed text (plus the appended tooltip) becomes the tooltip when
    /// the text had to be trimmed, or always with alwaysSetToolTip.
    /// </summary>
    public static class CenterTrimExtensions
    {
        private const string Ellipsis = "...";

        public static Size CenterTrimText(this TextBlock textBlock, string text, double width, string appendText = null,
            bool alwaysSetToolTip = false, bool trimAtEnd = false, string appendToolTip = null, bool setWidth = false)
        {
            var result = Trim(textBlock, text, width, appendText, trimAtEnd, out var trimmed, out var size);
            textBlock.Text = result;
            // Clearing the tooltip when nothing was trimmed stops one from an earlier, longer text
            // from staying.
            textBlock.ToolTip = trimmed || alwaysSetToolTip ? text + appendToolTip : null;
            if (setWidth)
            {
                textBlock.Width = size.Width;
            }
            return size;
        }

        public static Size CenterTrimText(this TextBox textBox, string text, double width, string appendText = null,
            bool alwaysSetToolTip = false, bool trimAtEnd = false, string appendToolTip = null)
        {
            var result = Trim(textBox, text, width, appendText, trimAtEnd, out var trimmed, out var size);
            textBox.Text = result;
            textBox.ToolTip = trimmed || alwaysSetToolTip ? text + appendToolTip : null;
            return size;
        }

        /// <summary>
        /// Keeps as many characters as fit, half from the start and half from the end.
        /// </summary>
        private static string Trim(FrameworkElement element, string text, double width, string appendText,
            bool trimAtEnd, out bool trimmed, out Size size)
        {
            text = text ?? string.Empty;
            appendText = appendText ?? string.Empty;
            var full = text + appendText;
            size = Measure(element, full);
            trimmed = false;
            // Only the text can be trimmed, so empty text comes back whole even when the appended
            // text alone is wider than the width.
            if (size.Width <= width || text.Length == 0)
            {
                return full;
            }

            trimmed = true;
            // Binary search over how many characters to keep, from 0 to Length - 1. Keeping them
            // all would give the untrimmed text, which is already too wide. The search assumes
            // width grows with the count kept.
            int low = 0, high = text.Length - 1;
            // Fallback when not even one character fits: the ellipsis plus appended text, which
            // may still be wider than the width.
            var best = Compose(text, 0, appendText, trimAtEnd);
            while (low <= high)
            {
                var keep = (low + high) / 2;
                var candidate = Compose(text, keep, appendText, trimAtEnd);
                if (Measure(element, candidate).Width <= width)
                {
                    best = candidate;
                    low = keep + 1;
                }
                else
                {
                    high = keep - 1;
                }
            }
            // Re-measured so the size returned describes the trimmed text, not the full one.
            size = Measure(element, best);
            return best;
        }

        private static string Compose(string text, int keep, string appendText, bool trimAtEnd)
        {
            if (trimAtEnd)
            {
                return text.Substring(0, keep) + Ellipsis + appendText;
            }
            // An odd count gives the start the extra character: keeping 5 takes 3 from the start
            // and 2 from the end.
            var head = (keep + 1) / 2;
            var tail = keep - head;
            // With tail 0, Substring(text.Length) gives an empty string.
            return text.Substring(0, head) + Ellipsis + text.Substring(text.Length - tail) + appendText;
        }

        private static Size Measure(FrameworkElement element, string text)
        {
            var typeface = new Typeface(
                element.GetValue(TextElement.FontFamilyProperty) as FontFamily ?? new FontFamily("Segoe UI"),
                element.GetValue(TextElement.FontStyleProperty) as FontStyle? ?? FontStyles.Normal,
                element.GetValue(TextElement.FontWeightProperty) as FontWeight? ?? FontWeights.Normal,
                element.GetValue(TextElement.FontStretchProperty) as FontStretch? ?? FontStretches.Normal);
            // PixelsPerDip makes the measurement follow the element's monitor DPI. The brush has
            // no effect on size.
            var formatted = new FormattedText(text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, typeface,
                element.GetValue(TextElement.FontSizeProperty) as double? ?? 12.0, Brushes.Black, null,
                TextFormattingMode.Display, VisualTreeHelper.GetDpi(element).PixelsPerDip);
            // Trailing whitespace is counted, so a space left before the ellipsis still takes
            // width.
            return new Size(formatted.WidthIncludingTrailingWhitespace, formatted.Height);
        }
    }
}
