using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// The list box of the client's theme.
    /// </summary>
    public class DranetiaListBox : ListBox
    {
    }
}
