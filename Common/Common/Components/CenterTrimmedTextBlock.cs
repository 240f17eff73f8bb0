using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// A text block that shows <see cref="UntrimmedText"/>, cutting characters out of its middle
    /// (replaced by "...") when it is wider than the room it gets; the full text is its tooltip then.
    /// </summary>
    public class CenterTrimmedTextBlock : TextBlock
    {
        private const double END_BUFFER = 4;

        public static readonly DependencyProperty UntrimmedTextProperty = DependencyProperty.Register(
            "UntrimmedText", typeof(string), typeof(CenterTrimmedTextBlock),
            new FrameworkPropertyMetadata(null, TextPropertyChanged));

        public static readonly DependencyProperty AddEndBufferProperty = DependencyProperty.Register(
            "AddEndBuffer", typeof(bool), typeof(CenterTrimmedTextBlock),
            new FrameworkPropertyMetadata(false, TextPropertyChanged));

        public string UntrimmedText
        {
            get { return (string)GetValue(UntrimmedTextProperty); }
            set { SetValue(UntrimmedTextProperty, value); }
        }

        /// <summary>
        /// Leaves a few pixels free at the end, so the text never touches the next column.
        /// </summary>
        public bool AddEndBuffer
        {
            get { return (bool)GetValue(AddEndBufferProperty); }
            set { SetValue(AddEndBufferProperty, value); }
        }

        private static void TextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            (d as CenterTrimmedTextBlock)?.UpdateText();
        }

        public CenterTrimmedTextBlock()
        {
            Loaded += (s, e) =>
            {
                if (Parent is FrameworkElement parent)
                {
                    parent.SizeChanged -= Parent_SizeChanged;
                    parent.SizeChanged += Parent_SizeChanged;
                }
                UpdateText();
            };
        }

        private void Parent_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateText();
        }

        /// <summary>
        /// The room is the parent's width (unbounded before the parent is laid out).
        /// </summary>
        private void UpdateText()
        {
            var availableWidth = (Parent as FrameworkElement)?.ActualWidth ?? 0;
            if (availableWidth <= 0)
            {
                availableWidth = double.PositiveInfinity;
            }
            else if (AddEndBuffer)
            {
                availableWidth = System.Math.Max(0, availableWidth - END_BUFFER);
            }
            SetText(availableWidth);
        }

        /// <summary>
        /// Fills the text for the given width.
        /// </summary>
        protected virtual void SetText(double availableWidth)
        {
            this.CenterTrimText(UntrimmedText ?? string.Empty, availableWidth);
        }
    }
}
