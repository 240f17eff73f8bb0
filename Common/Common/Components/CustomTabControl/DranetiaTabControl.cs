using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components.CustomTabControl
{
    /// <summary>
    /// The tab control of the client's theme.
    /// </summary>
    public class DranetiaTabControl : TabControl
    {
    }
}
