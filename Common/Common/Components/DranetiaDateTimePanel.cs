using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// Picks a date and a time: a calendar for the day and a text box for the time of day, kept within
    /// <see cref="Minimum"/> and <see cref="Maximum"/>.
    /// </summary>
    public class DranetiaDateTimePanel : StackPanel
    {
        /// <summary>
        /// Defaults to DateTime.MinValue. Every value set is coerced into Minimum..Maximum before
        /// it is stored.
        /// </summary>
        public static readonly DependencyProperty SelectedDateTimeProperty = DependencyProperty.Register(
            "SelectedDateTime", typeof(DateTime), typeof(DranetiaDateTimePanel),
            new FrameworkPropertyMetadata(DateTime.MinValue, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                OnSelectedDateTimeChanged, CoerceSelectedDateTime));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(DateTime), typeof(DranetiaDateTimePanel), new FrameworkPropertyMetadata(DateTime.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(DateTime), typeof(DranetiaDateTimePanel), new FrameworkPropertyMetadata(DateTime.MaxValue, OnRangeChanged));

        private readonly System.Windows.Controls.Calendar _calendar = new System.Windows.Controls.Calendar();
        private readonly TextBox _timeTextBox = new TextBox();
        private bool _updating;

        public DranetiaDateTimePanel()
        {
            Children.Add(_calendar);
            Children.Add(_timeTextBox);
            // The time is read only when the text box loses focus, not on each keystroke.
            _calendar.SelectedDatesChanged += (s, e) => UpdateFromParts();
            _timeTextBox.LostFocus += (s, e) => UpdateFromParts();
            ShowParts();
        }

        /// <summary>
        /// Raised when the picked date and time change.
        /// </summary>
        public event EventHandler<DateTimeEventArgs> SelectedDateTimeChanged;

        public DateTime SelectedDateTime
        {
            get { return (DateTime)GetValue(SelectedDateTimeProperty); }
            set { SetValue(SelectedDateTimeProperty, value); }
        }

        public DateTime Minimum
        {
            get { return (DateTime)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public DateTime Maximum
        {
            get { return (DateTime)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        private static object CoerceSelectedDateTime(DependencyObject d, object baseValue)
        {
            var panel = (DranetiaDateTimePanel)d;
            var value = (DateTime)baseValue;
            if (value < panel.Minimum) return panel.Minimum;
            if (value > panel.Maximum) return panel.Maximum;
            return value;
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-coerces the current value so that a changed range pulls it back inside.
            d.CoerceValue(SelectedDateTimeProperty);
        }

        private static void OnSelectedDateTimeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var panel = (DranetiaDateTimePanel)d;
            panel.ShowParts();
            panel.SelectedDateTimeChanged?.Invoke(panel, new DateTimeEventArgs((DateTime)e.NewValue));
        }

        private void ShowParts()
        {
            // Setting SelectedDate raises SelectedDatesChanged. Without this flag, UpdateFromParts
            // would run mid-update and combine the new date with the old time text.
            _updating = true;
            try
            {
                var value = SelectedDateTime;
                _calendar.SelectedDate = value.Date;
                _calendar.DisplayDate = value.Date;
                // Uses the current culture's long time pattern, which UpdateFromParts parses back
                // with the same culture.
                _timeTextBox.Text = value.ToString("T", CultureInfo.CurrentCulture);
            }
            finally
            {
                _updating = false;
            }
        }

        private void UpdateFromParts()
        {
            if (_updating)
            {
                return;
            }

            // If no day is selected, the current date is kept. Text that fails to parse keeps the
            // current time of day.
            var date = _calendar.SelectedDate ?? SelectedDateTime.Date;
            // Only TimeOfDay is taken from the parsed value, so any date in the text is ignored.
            var time = DateTime.TryParse(_timeTextBox.Text, CultureInfo.CurrentCulture, DateTimeStyles.NoCurrentDateDefault, out DateTime parsed)
                ? parsed.TimeOfDay
                : SelectedDateTime.TimeOfDay;
            // The previous Kind is kept. The result is still clamped to the range.
            SelectedDateTime = DateTime.SpecifyKind(date.Date + time, SelectedDateTime.Kind);
            // If the value did not change, no change callback runs. This call then puts back text
            // that was rejected or clamped.
            ShowParts();
        }
    }
}
