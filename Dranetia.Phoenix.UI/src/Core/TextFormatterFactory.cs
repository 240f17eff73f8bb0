using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Core
{
    /// <summary>
    /// Text formatter for formatting FormattedText.
    /// </summary>
    public static class TextFormatterFactory
    {
        /// <summary>
        /// Creates a FormattedText.
        /// </summary>
        /// <param name="visualParent">The visual parent.</param>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static FormattedText CreateFormattedText(this DependencyObject visualParent, string text)
        {
            // The first visual child supplies the DPI, so the parent must have at least one child
            // or GetChild throws.
            var child = VisualTreeHelper.GetChild(visualParent, 0) as Visual;
            return new FormattedText(text, 
                        System.Globalization.CultureInfo.CurrentCulture, 
                        FlowDirection.LeftToRight, 
                        GetTypeface(visualParent), 
                        visualParent.GetValue(TextElement.FontSizeProperty) as double? ?? 0,
                        visualParent.GetValue(TextElement.ForegroundProperty) as Brush, 
                        null, 
                        TextFormattingMode.Display, 
                        VisualTreeHelper.GetDpi(child).PixelsPerDip);
        }

        /// <summary>
        /// Deflates the specified size.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="thickness">The thickness.</param>
        /// <returns></returns>
        public static Size Deflate(this Size size, Thickness thickness)
        {
            // Negative results are possible if the thickness exceeds the size; e.g. Width 10 with
            // Left 6 and Right 6 gives -2.
            return new Size(size.Width - thickness.Left - thickness.Right, size.Height - thickness.Top - thickness.Bottom);
        }

        /// <summary>
        /// Builds a new structure using values from a dependency object.
        /// </summary>
        /// <param name="visualParent">The visual parent.</param>
        /// <returns></returns>
        public static Typeface GetTypeface(this DependencyObject visualParent)
        {
            var fontFamily = visualParent.GetValue(TextElement.FontFamilyProperty) as FontFamily;
            // Values of another type fall back to Normal.
            var fontStyle = visualParent.GetValue(TextElement.FontStyleProperty) as FontStyle? ?? FontStyles.Normal;
            var fontWeight = visualParent.GetValue(TextElement.FontWeightProperty) as FontWeight? ?? FontWeights.Normal;
            var fontStretch = visualParent.GetValue(TextElement.FontStretchProperty) as FontStretch? ?? FontStretches.Normal;
            return new Typeface(fontFamily, fontStyle, fontWeight, fontStretch);
        }

        /// <summary>
        /// Inflates the specified size.
        /// </summary>
        /// <param name="size">The size.</param>
        /// <param name="thickness">The thickness.</param>
        /// <returns></returns>
        public static Size Inflate(this Size size, Thickness thickness)
        {
            return new Size(size.Width + thickness.Left + thickness.Right, size.Height + thickness.Top + thickness.Bottom);
        }

        /// <summary>
        /// Size of the formatted text.
        /// </summary>
        /// <param name="formattedText">The formatted text.</param>
        /// <returns></returns>
        public static Size Size(this FormattedText formattedText)
        {
            // Trailing spaces count toward the width, so "ab " measures wider than "ab".
            return new Size(formattedText.WidthIncludingTrailingWhitespace, formattedText.Height);
        }

        /// <summary>
        /// Sizes the with margin.
        /// </summary>
        /// <param name="formattedText">The formatted text.</param>
        /// <param name="margin">The margin.</param>
        /// <returns></returns>
        public static Size SizeWithMargin(this FormattedText formattedText, Thickness margin)
        {
            return formattedText.Size().Inflate(margin);
        }

        /// <summary>
        /// Measures the text.
        /// </summary>
        /// <param name="visualParent">The visual parent.</param>
        /// <param name="text">The text.</param>
        /// <returns></returns>
        public static Size MeasureText(this DependencyObject visualParent, string text)
        {
            return visualParent.CreateFormattedText(text).Size();
        }
    }
}
