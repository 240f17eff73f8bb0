/*
 * Orders relay menu items by their sort criteria name using the inherited natural string
 * comparison, and falls back to the criteria id when the names match.
 */
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.UI.Cell.CellContextMenu.Interfaces;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Cell.CellContextMenu
{
    /// <summary>
    /// Compare for sorting the relay menu items.
    /// </summary>
    public class SortableRelayMenuItemComparer: StringNaturalComparer, IComparer<SortableRelayMenuItem>
    {
        public int Compare(SortableRelayMenuItem relayMenuItem1, SortableRelayMenuItem relayMenuItem2)
        {
            // Names are checked with ordinary string equality, so only exactly equal names fall
            // through to the id comparison.
            if (relayMenuItem1.SortCriteria.Name != relayMenuItem2.SortCriteria.Name)
            {
                return base.Compare(relayMenuItem1?.SortCriteria.Name, relayMenuItem2?.SortCriteria.Name);
            }
            else
            {
                return base.Compare(relayMenuItem1?.SortCriteria.Id, relayMenuItem2?.SortCriteria.Id);
            }
        }
    }
}
