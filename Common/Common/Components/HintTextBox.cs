using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// A text box that shows a hint (its template's watermark) while it is empty.
    /// </summary>
    public class HintTextBox : TextBox
    {
    }
}
