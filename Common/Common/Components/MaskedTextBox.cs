using System.Windows.Controls;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Interfaces;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// A text box for passwords: it shows a bullet for each character and keeps the text typed in MaskedText.
    /// </summary>
    public class MaskedTextBox : TextBox, IHaveMaskedText
    {
        private const char MASK = '\u25CF';

        public string MaskedText { get; private set; } = string.Empty;

        /// <summary>
        /// True once the user typed in the box since it was cleared.
        /// </summary>
        public bool IsPasswordChanged { get; private set; }

        /// <summary>
        /// Set while the box is a required field that is still empty.
        /// </summary>
        public bool IsWarningMode { get; private set; }

        public new void Clear()
        {
            MaskedText = string.Empty;
            IsPasswordChanged = false;
            base.Clear();
        }

        public void SetFocus()
        {
            Focus();
        }

        public void UpdateIsWarningMode(bool isWarningMode)
        {
            IsWarningMode = isWarningMode;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            Replace(e.Text);
            e.Handled = true;
        }

        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            if (e.Key == Key.Back || e.Key == Key.Delete)
            {
                if (SelectionLength == 0)
                {
                    if (e.Key == Key.Back && CaretIndex > 0)
                    {
                        Select(CaretIndex - 1, 1);
                    }
                    else if (e.Key == Key.Delete && CaretIndex < MaskedText.Length)
                    {
                        Select(CaretIndex, 1);
                    }
                }
                Replace(string.Empty);
                e.Handled = true;
            }
            else if (e.Key == Key.Space)
            {
                Replace(" ");
                e.Handled = true;
            }
            else
            {
                base.OnPreviewKeyDown(e);
            }
        }

        private void Replace(string input)
        {
            int start = SelectionStart;
            MaskedText = MaskedText.Remove(start, SelectionLength).Insert(start, input);
            IsPasswordChanged = true;
            Text = new string(MASK, MaskedText.Length);
            CaretIndex = start + input.Length;
        }
    }
}
