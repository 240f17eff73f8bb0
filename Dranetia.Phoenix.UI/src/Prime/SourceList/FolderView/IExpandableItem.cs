/*
 * An enumerable item with a settable expanded state and a read-only expandable flag.
 */
using System.Collections;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    interface IExpandableItem : IEnumerable
    {
        bool IsExpanded { get; set; }

        bool IsExpandable { get; }
    }
}
