using System;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Behaviors;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Core.Behaviors
{
    /// <summary>
    /// Creates a TextBlock that center trims text as needed to fit in the width of the TextBlock placeholder. 
    /// For example 'This is a test of the center grow text method.' could become 'This is a t...the center grow text method.'
    /// Where the '...' is the center grow. In addition, this class has the ability to append other text to the original display text. This will never be trimmed.
    /// </summary>
    public class TextBlockCenterTrimBehavior : MemorySafeBehavior<TextBlock>
    {
        /// <summary>
        /// The original text to display in the TextBlock 
        /// </summary>
        public string UntrimmedText
        {
            get { return (string)GetValue(UntrimmedTextProperty); }
            set { SetValue(UntrimmedTextProperty, value); }
        }

        public static readonly DependencyProperty UntrimmedTextProperty =
            DependencyProperty.Register("UntrimmedText", typeof(string), typeof(TextBlockCenterTrimBehavior), new FrameworkPropertyMetadata(DependencyPropertyChanged));

        /// <summary>
        /// Text to append to the display text
        /// </summary>
        public string AppendText
        {
            get { return (string)GetValue(AppendTextProperty); }
            set { SetValue(AppendTextProperty, value); }
        }

        public static readonly DependencyProperty AppendTextProperty =
            DependencyProperty.Register("AppendText", typeof(string), typeof(TextBlockCenterTrimBehavior), new FrameworkPropertyMetadata(DependencyPropertyChanged));

        /// <summary>
        /// Text to append to the display text tooltip
        /// </summary>
        public string AppendTooltip
        {
            get { return (string)GetValue(AppendTooltipProperty); }
            set { SetValue(AppendTooltipProperty, value); }
        }

        /// <summary>
        /// No change callback: a new tooltip alone does not re-trim and shows only after the next
        /// size or text change.
        /// </summary>
        public static readonly DependencyProperty AppendTooltipProperty =
            DependencyProperty.Register("AppendTooltip", typeof(string), typeof(TextBlockCenterTrimBehavior), new FrameworkPropertyMetadata());

        /// <summary>
        /// Trim requests from size and property changes all pass through this 25 ms delayer rather
        /// than running inline.
        /// </summary>
        private readonly ActionDelayer _setTextBlockTextDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(25), false, true);

        protected override void OnSetup()
        {
            AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
        }

        protected override void Initialize()
        {
            // Trims once on initialize so text shows before any size change arrives.
            ScheduleSetTextBlockText();
        }

        protected override void OnCleanup()
        {
            // Unhooked here so the text block does not keep scheduling trims after cleanup.
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
        }

        private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ScheduleSetTextBlockText();
        }

        private void SetTextBlockText()
        {
            var textBlock = AssociatedObject;

            // ActualWidth is zero before layout or while collapsed; the next SizeChanged schedules
            // the trim again.
            if (textBlock.ActualWidth > 0)
            {
                double width;

                if (textBlock.MaxWidth > 0 && !double.IsInfinity(textBlock.MaxWidth))
                    width = textBlock.MaxWidth - textBlock.Margin.Right;
                else
                    width = textBlock.ActualWidth;

                textBlock.CenterTrimText(UntrimmedText, width, AppendText, false, false, AppendTooltip, false);
            }
        }

        private void ScheduleSetTextBlockText()
        {
            _setTextBlockTextDelayer.Execute(() => SetTextBlockText());
        }

        /// <summary>
        /// Shared by UntrimmedText and AppendText; AppendTooltip has no callback.
        /// </summary>
        private static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlockCenterTrim = d as TextBlockCenterTrimBehavior;
            textBlockCenterTrim?.ScheduleSetTextBlockText();
        }
    }
}
