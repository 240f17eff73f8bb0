using System;
using System.Windows.Controls;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    class TreeViewLineConverter : IValueConverter
    {
        #region IValueConverter Members

        // To display lines for TreeViewItems, we are using a HierarchicalDataTemplate.  
        // This instantiates a tree hierarchy, making it unsuitable for use with large
        // data sets.  This class + the necessary modifications to FolderView.xaml will be
        // unnecessary once FolderView is updated to use the Virtualization API.
        // See http://msdn.microsoft.com/en-us/library/ms742986.aspx
        #region Condition taken from http://b2xtranslator.sourceforge.net/howtos/How_to_retrieve_TreeViewItem_parent_container_in_WPF_Part1.htm

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Expects the bound value to be a TreeViewItem; other values throw on the cast.
            TreeViewItem item = (TreeViewItem)value;
            // Only leaf items can be the last line; any item with children returns false.
            if (item.HasItems)
                return false;

            ItemsControl parent = ItemsControl.ItemsControlFromItemContainer(item);
            // True when this container is the last item of its parent, so the line stops there.
            return (parent.ItemContainerGenerator.IndexFromContainer(item) == parent.Items.Count - 1);
        }

        #endregion

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return false;
        }

        #endregion
    }
}
