using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// The text box in which a list's filter text is typed.
    /// </summary>
    public class FilterTextBox : TextBox
    {
    }
}
