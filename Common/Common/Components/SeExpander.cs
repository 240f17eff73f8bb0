using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components
{
    /// <summary>
    /// The client's themed expander.
    /// </summary>
    public class SeExpander : Expander
    {
    }
}
