using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.UI.Core.Components
{
    /// <summary>
    /// Text field for a date and time: shows Value, reads typed text back into it on Enter or when
    /// focus leaves, and steps it by a minute with the Up and Down keys; Minimum and Maximum bound it.
    /// </summary>
    public class SeDateTimeUpDown : TextBox
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value",
            typeof(DateTime?), typeof(SeDateTimeUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged));

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum",
            typeof(DateTime?), typeof(SeDateTimeUpDown), new FrameworkPropertyMetadata(null));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum",
            typeof(DateTime?), typeof(SeDateTimeUpDown), new FrameworkPropertyMetadata(null));

        public DateTime? Value
        {
            get { return (DateTime?) GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public DateTime? Minimum
        {
            get { return (DateTime?) GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public DateTime? Maximum
        {
            get { return (DateTime?) GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            switch (e.Key)
            {
                case Key.Enter:
                    Commit();
                    break;
                case Key.Up:
                case Key.Down:
                    // Parses any typed text first, so the step applies to what is shown; otherwise
                    // setting Value would redraw the text and discard the edit.
                    Commit();
                    // With no Value, Up and Down change nothing.
                    if (Value.HasValue)
                    {
                        SetClamped(Value.Value.AddMinutes(e.Key == Key.Up ? 1 : -1));
                    }
                    // Keeps the TextBox from also moving the caret; Enter is left unhandled.
                    e.Handled = true;
                    break;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            Commit();
        }

        private void Commit()
        {
            // An empty Value counts as local, so typed text is stored as local time.
            var kind = Value?.Kind ?? DateTimeKind.Local;
            if (DateTime.TryParse(Text, CultureInfo.CurrentCulture, DateTimeStyles.None, out var typed))
            {
                // The text shows local time; a UTC value stays UTC.
                SetClamped(kind == DateTimeKind.Utc ? DateTime.SpecifyKind(typed, DateTimeKind.Local).ToUniversalTime() : typed);
            }
            // Runs even when parsing fails or the value is unchanged, since no change callback
            // fires then; unreadable or empty text reverts to the current Value rather than
            // clearing it.
            ShowValue();
        }

        private void SetClamped(DateTime value)
        {
            if (Minimum.HasValue && value < Minimum.Value)
            {
                value = Minimum.Value;
            }
            // Checked after Minimum, so if Minimum exceeds Maximum, Maximum wins. DateTime
            // comparison ignores Kind and compares ticks only.
            if (Maximum.HasValue && value > Maximum.Value)
            {
                value = Maximum.Value;
            }
            Value = value;
        }

        private void ShowValue()
        {
            var value = Value;
            Text = value.HasValue
                ? (value.Value.Kind == DateTimeKind.Utc ? value.Value.ToLocalTime() : value.Value).ToString(CultureInfo.CurrentCulture)
                : string.Empty;
        }

        /// <summary>
        /// Keeps the text in step when Value is set from a binding or by stepping.
        /// </summary>
        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((SeDateTimeUpDown) d).ShowValue();
        }
    }
}
