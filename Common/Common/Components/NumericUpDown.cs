using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// A whole number between <see cref="Minimum"/> and <see cref="Maximum"/>, typed or stepped with the arrow keys
    /// and the mouse wheel.
    /// </summary>
    public class NumericUpDown : TextBox
    {
        /// <summary>
        /// Value is always coerced into Minimum..Maximum and binds two-way by default.
        /// </summary>
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int), typeof(NumericUpDown),
            new FrameworkPropertyMetadata(0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValueChanged, CoerceValue));

        /// <summary>
        /// The defaults span the whole int range, so no clamping happens until a bound is set.
        /// </summary>
        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register(
            "Minimum", typeof(int), typeof(NumericUpDown), new FrameworkPropertyMetadata(int.MinValue, OnRangeChanged));

        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register(
            "Maximum", typeof(int), typeof(NumericUpDown), new FrameworkPropertyMetadata(int.MaxValue, OnRangeChanged));

        public NumericUpDown()
        {
            // OnValueChanged does not fire for the default 0, so the text is set here once.
            Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        public int Value
        {
            get { return (int)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }

        public int Minimum
        {
            get { return (int)GetValue(MinimumProperty); }
            set { SetValue(MinimumProperty, value); }
        }

        public int Maximum
        {
            get { return (int)GetValue(MaximumProperty); }
            set { SetValue(MaximumProperty, value); }
        }

        private static object CoerceValue(DependencyObject d, object baseValue)
        {
            var upDown = (NumericUpDown)d;
            // If Minimum is above Maximum, Minimum wins. With Minimum 10, Maximum 5 and 7: Min(5,
            // 7) = 5, then Max(10, 5) = 10.
            return Math.Max(upDown.Minimum, Math.Min(upDown.Maximum, (int)baseValue));
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var upDown = (NumericUpDown)d;
            var text = ((int)e.NewValue).ToString(CultureInfo.CurrentCulture);
            // Writing Text re-enters OnTextChanged. Skipping equal text avoids a needless round
            // trip.
            if (upDown.Text != text)
            {
                upDown.Text = text;
            }
        }

        private static void OnRangeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Re-coerce so Value stays inside a range that just changed.
            d.CoerceValue(ValueProperty);
        }

        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            base.OnTextChanged(e);
            // Unparsable text such as "" or "-" leaves Value unchanged. A number out of range is
            // coerced, so the text can differ from Value until focus leaves.
            if (int.TryParse(Text, NumberStyles.Integer, CultureInfo.CurrentCulture, out int value) && value != Value)
            {
                Value = value;
            }
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // Replaces whatever was typed with the coerced Value.
            Text = Value.ToString(CultureInfo.CurrentCulture);
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            // The bound checks keep ++ and -- from overflowing at int.MaxValue or int.MinValue.
            if (e.Key == Key.Up && Value < Maximum)
            {
                Value++;
                e.Handled = true;
            }
            else if (e.Key == Key.Down && Value > Minimum)
            {
                Value--;
                e.Handled = true;
            }
            base.OnPreviewKeyDown(e);
        }

        protected override void OnMouseWheel(MouseWheelEventArgs e)
        {
            base.OnMouseWheel(e);
            if (e.Delta > 0 && Value < Maximum)
            {
                Value++;
            }
            else if (e.Delta < 0 && Value > Minimum)
            {
                Value--;
            }
            // The wheel is handled even at a bound, so it does not also scroll a parent.
            e.Handled = true;
        }
    }
}
