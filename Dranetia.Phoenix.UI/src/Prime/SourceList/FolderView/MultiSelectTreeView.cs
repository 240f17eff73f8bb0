using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    /// <summary>
    /// The tree of the source list's folder view; its items are <see cref="MultiSelectTreeViewItem"/>s.
    /// </summary>
    public class MultiSelectTreeView : TreeView
    {
        protected override DependencyObject GetContainerForItemOverride()
        {
            return new MultiSelectTreeViewItem();
        }

        protected override bool IsItemItsOwnContainerOverride(object item)
        {
            return item is MultiSelectTreeViewItem;
        }
    }
}
