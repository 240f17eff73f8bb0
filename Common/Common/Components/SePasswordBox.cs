using System;
using System.Windows;
using System.Windows.Controls;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// Password field that can show its text unmasked: a PasswordBox and a TextBox over the same text,
    /// one visible at a time. MaskingChanged fires after IsMasked changes.
    /// </summary>
    public class SePasswordBox : UserControl, IHaveMaskedText
    {
        /// <summary>
        /// The field starts masked.
        /// </summary>
        public static readonly DependencyProperty IsMaskedProperty = DependencyProperty.Register("IsMasked",
            typeof(bool), typeof(SePasswordBox), new PropertyMetadata(true, OnIsMaskedChanged));

        public static readonly DependencyProperty IsWarningModeProperty = DependencyProperty.Register("IsWarningMode",
            typeof(bool), typeof(SePasswordBox), new PropertyMetadata(false));

        private readonly PasswordBox _passwordBox = new PasswordBox();
        /// <summary>
        /// Tells the PasswordChanged handler that a change comes from the Text setter rather than
        /// the user.
        /// </summary>
        private bool _isSettingText;
        private readonly TextBox _textBox = new TextBox { Visibility = Visibility.Collapsed };

        public SePasswordBox()
        {
            var grid = new Grid();
            grid.Children.Add(_passwordBox);
            grid.Children.Add(_textBox);
            Content = grid;
            // The two boxes are kept equal. The inequality checks stop each handler from
            // re-triggering the other.
            _passwordBox.PasswordChanged += (s, e) =>
            {
                if (!_isSettingText)
                {
                    // Edits in the unmasked box arrive here through the TextChanged handler, so
                    // they count as user changes too.
                    IsPasswordChanged = true;
                }
                if (_textBox.Text != _passwordBox.Password)
                {
                    _textBox.Text = _passwordBox.Password;
                }
            };
            _textBox.TextChanged += (s, e) =>
            {
                if (_passwordBox.Password != _textBox.Text)
                {
                    _passwordBox.Password = _textBox.Text;
                }
            };
            GotKeyboardFocus += (s, e) =>
            {
                // Focus that lands on the control itself is passed to whichever inner box is
                // visible.
                if (Equals(e.NewFocus, this))
                {
                    (IsMasked ? (UIElement) _passwordBox : _textBox).Focus();
                }
            };
        }

        public event Action MaskingChanged;

        public bool IsMasked
        {
            get { return (bool) GetValue(IsMaskedProperty); }
            set { SetValue(IsMaskedProperty, value); }
        }

        public string Text
        {
            get { return _passwordBox.Password; }
            set
            {
                _isSettingText = true;
                try
                {
                    // Null is stored as empty.
                    _passwordBox.Password = value ?? string.Empty;
                    // Setting the text clears any earlier user change.
                    IsPasswordChanged = false;
                }
                finally
                {
                    _isSettingText = false;
                }
            }
        }

        public string MaskedText => Text;

        /// <summary>
        /// True once the user changed the text since it was set or cleared.
        /// </summary>
        public bool IsPasswordChanged { get; private set; }

        /// <summary>
        /// Shows the field as a required one that is still missing.
        /// </summary>
        public bool IsWarningMode
        {
            get { return (bool) GetValue(IsWarningModeProperty); }
            set { SetValue(IsWarningModeProperty, value); }
        }

        public void Clear()
        {
            Text = string.Empty;
        }

        public void SetFocus()
        {
            (IsMasked ? (UIElement) _passwordBox : _textBox).Focus();
        }

        public void UpdateIsWarningMode(bool isWarningMode)
        {
            IsWarningMode = isWarningMode;
        }

        private static void OnIsMaskedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var box = (SePasswordBox) d;
            var masked = (bool) e.NewValue;
            // The text is already the same in both boxes, so only visibility swaps.
            box._passwordBox.Visibility = masked ? Visibility.Visible : Visibility.Collapsed;
            box._textBox.Visibility = masked ? Visibility.Collapsed : Visibility.Visible;
            // Raised after the swap, so handlers see the new visible box.
            box.MaskingChanged?.Invoke();
        }
    }
}
