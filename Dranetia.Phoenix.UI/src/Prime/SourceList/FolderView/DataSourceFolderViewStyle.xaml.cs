/*
 * Marks bring-into-view requests from tree items as handled, so focusing or selecting an item does
 * not scroll the tree.
 */
using System.Windows;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public partial class DataSourceFolderViewEventHandler : ResourceDictionary {
        private void MultiSelectTreeViewItem_RequestBringIntoView(object sender, RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
