using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// A text box that takes digits only (typed or pasted).
    /// </summary>
    public class NumericTextBox : TextBox
    {
        public NumericTextBox()
        {
            DataObject.AddPastingHandler(this, OnPaste);
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            if (!IsNumeric(e.Text))
            {
                // Handled keeps the non-digit text out of the box.
                e.Handled = true;
            }
            base.OnPreviewTextInput(e);
        }

        private static void OnPaste(object sender, DataObjectPastingEventArgs e)
        {
            // A paste that carries no string data is cancelled like a non-numeric one.
            var text = e.DataObject.GetData(typeof(string)) as string;
            if (text == null || !IsNumeric(text))
            {
                e.CancelCommand();
            }
        }

        private static bool IsNumeric(string text)
        {
            // char.IsDigit accepts any Unicode decimal digit, not only 0-9. An empty string
            // passes.
            return text.All(char.IsDigit);
        }
    }
}
