using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    /// <summary>
    /// An item of the folder view's tree; its children are items of the same kind.
    /// </summary>
    public class MultiSelectTreeViewItem : TreeViewItem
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
