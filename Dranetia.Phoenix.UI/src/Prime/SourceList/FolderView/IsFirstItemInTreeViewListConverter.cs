/*
 * One-way binding converter that reports whether a tree view item is a leaf that sits first among
 * its container's items.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public class IsFirstItemInTreeViewListConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            TreeViewItem item = (TreeViewItem)value;
            // An item with children always yields false, even at index 0.
            if (item.HasItems)
            {
                return false;
            }
            ItemsControl itemsControl = ItemsControl.ItemsControlFromItemContainer(item);
            // IndexFromContainer gives -1 when the item is not a generated container of that
            // control, which also yields false.
            int index = itemsControl.ItemContainerGenerator.IndexFromContainer(item);
            return index == 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return false;
        }
    }
}
