using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Components.CustomTabControl
{
    /// <summary>
    /// The tab header a CustomTabControl makes for each of its items.
    /// </summary>
    public class CustomTabItem : TabItem, ICustomTabItem
    {
    }
}
