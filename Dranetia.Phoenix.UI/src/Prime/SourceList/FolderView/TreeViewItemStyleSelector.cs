/*
 * Chooses a TreeViewItem style by the bound node's type: data source and system nodes get their
 * own styles, while folder tags, the uncategorized folder and any other item fall back to the
 * folder style.
 */
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public class TreeViewItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is FolderTagTreeNodeModel)
            {
                // FindResource throws if the key cannot be found in the application's resources.
                return (Style) Application.Current.FindResource("TreeViewFolderItemStyle");
            }

            if (item is UncategorizedFolderTagTreeNodeModel)
            {
                return (Style)Application.Current.FindResource("TreeViewFolderItemStyle");
            }

            if (item is DataSourceTreeNodeModel)
            {
                return (Style)Application.Current.FindResource("TreeViewDataSourceItemStyle");
            }

            if (item is SystemTreeNodeModel)
            {
                return (Style) Application.Current.FindResource("TreeViewSystemItemStyle");
            }

            return (Style)Application.Current.FindResource("TreeViewFolderItemStyle");
        }
    }
}
