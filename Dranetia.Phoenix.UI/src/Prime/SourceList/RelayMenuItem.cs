/*
 * WPF menu item that exposes a sort key built once in its constructor from a name, an action and
 * an ID; the constructor does not set the item's header.
 */
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    public class RelayMenuItem : MenuItem, SortableRelayMenuItem
    {
        public RelayMenuItemSortCriteria SortCriteria { get; private set; }

        public RelayMenuItem(string name, string action, string id)
        {
            SortCriteria = new RelayMenuItemSortCriteria(name, action, id);
        }
    }
}
