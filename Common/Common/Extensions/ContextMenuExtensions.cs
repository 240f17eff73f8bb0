using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.Common.Extensions
{
    public static class ContextMenuExtensions
    {
        /// <summary>
        /// Whether opening the menu would show anything: at least one of its items is visible.
        /// </summary>
        public static bool HasVisibleItems(this ContextMenu contextMenu)
        {
            return contextMenu != null
                && contextMenu.Items.Cast<object>().Any(item => !(item is UIElement element) || element.Visibility == Visibility.Visible);
        }
    }
}
