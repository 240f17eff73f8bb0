/*
 * Chooses the style for each tag tree node by its model type, looking each style up by key in the
 * application's resources; folder tag, data source and system nodes each get their own style.
 */
using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using System.Windows;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tags
{
    public class TagsTreeViewItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            if (item is FolderTagTreeNodeModel)
            {
                return (Style)Application.Current.FindResource("TagsTreeViewFolderItemStyle");
            }
            else if (item is DataSourceTreeNodeModel)
            {
                return (Style)Application.Current.FindResource("TagsTreeViewDataSourceItemStyle");
            }
            else if (item is SystemTreeNodeModel)
            {
                return (Style)Application.Current.FindResource("TreeViewSystemItemStyle");
            }
            // Any other item type falls back to the folder item style.
            return (Style)Application.Current.FindResource("TagsTreeViewFolderItemStyle");
        }
    }
}
