/*
 * Center-trims a bound string, plus appended text, into a TextBox so that it fits the box's
 * current width. Property changes, size changes and initialization all funnel through
 * ScheduleSetTextboxText. That method queues SetTextBoxText on a 25 ms delayer, so bursts of
 * changes coalesce into a later trim.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Behaviors;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Threading;

namespace Dranetia.Phoenix.UI.Core.Behaviors
{
    /// <summary>
    /// Creates a TextBox that center trims text as needed to fix in the width of the Text Box
    /// </summary>
    public class TextBoxCenterTrimBehavior : MemorySafeBehavior<TextBox>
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
            DependencyProperty.Register("UntrimmedText", typeof(string), typeof(TextBoxCenterTrimBehavior), new FrameworkPropertyMetadata(DependencyPropertyChanged));

        /// <summary>
        /// Text to append to the display text
        /// </summary>
        public string AppendText
        {
            get { return (string)GetValue(AppendTextProperty); }
            set { SetValue(AppendTextProperty, value); }
        }

        public static readonly DependencyProperty AppendTextProperty =
            DependencyProperty.Register("AppendText", typeof(string), typeof(TextBoxCenterTrimBehavior), new FrameworkPropertyMetadata(DependencyPropertyChanged));

        /// <summary>
        /// One delayer per behavior instance, so repeated schedules share its 25 ms window instead
        /// of each running a trim.
        /// </summary>
        private readonly ActionDelayer _setTextBlockTextDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(25), false, true);

        protected override void OnSetup()
        {
            AssociatedObject.SizeChanged += AssociatedObject_SizeChanged;
        }

        /// <summary>
        /// Queues the first trim; width may still be zero at this point, which SetTextBoxText
        /// tolerates.
        /// </summary>
        protected override void Initialize()
        {
            ScheduleSetTextboxText();
        }

        protected override void OnCleanup()
        {
            AssociatedObject.SizeChanged -= AssociatedObject_SizeChanged;
        }

        private void AssociatedObject_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            ScheduleSetTextboxText();
        }

        private void SetTextBoxText()
        {
            var textBox = AssociatedObject;

            // A zero width means the box has not been laid out yet; the trim is skipped, and the
            // next SizeChanged schedules it again.
            if (textBox.ActualWidth > 0)
            {
                var width = textBox.ActualWidth;
                // Passes null in the last argument, where the TextBlock variant passes its tooltip
                // append text.
                textBox.CenterTrimText(UntrimmedText, width, AppendText, false, false, null);
            }
        }

        private void ScheduleSetTextboxText()
        {
            _setTextBlockTextDelayer.Execute(() => SetTextBoxText());
        }

        private static void DependencyPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var textBlockCenterTrim = d as TextBoxCenterTrimBehavior;
            textBlockCenterTrim?.ScheduleSetTextboxText();
        }
    }
}
