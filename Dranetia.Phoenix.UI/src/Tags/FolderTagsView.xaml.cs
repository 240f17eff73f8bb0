/*
 * Code-behind for a tree of folder tags and a sortable grid. A right-button press inside the tree
 * focuses the item under the pointer. Sorting by the device-type column is done here instead of by
 * the DataGrid, with device type as the primary key and name as the secondary key in the last
 * direction chosen for name. The two SortDescription fields remember the latest direction for each
 * column, and a default SortDescription, whose PropertyName is null, means none.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.ComponentModel;
using System.Windows.Media;

namespace Dranetia.Phoenix.UI.Tags
{
    /// <summary>
    /// Interaction logic for FolderTagsView.xaml
    /// </summary>
    public partial class FolderTagsView : UserControl
    {
        private const string NAME_COLUMN = "Name";
        private const string DEVICE_TYPE_COLUMN = "DeviceType";
        private SortDescription _nameColumnLatestSortDescription;
        private SortDescription _deviceTypeColumnLatestSortDescription;

        public FolderTagsView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Walks up from the clicked element to its TreeViewItem and focuses it; a press outside
        /// any item finds none and is left unhandled.
        /// </summary>
        private void folderTagTreeView_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            var treeViewItem = VisualUpwardSearch(e.OriginalSource as DependencyObject);

            if (treeViewItem != null)
            {
                treeViewItem.Focus();
                e.Handled = true;
            }
        }

        private TreeViewItem VisualUpwardSearch(DependencyObject source)
        {
            while (source != null && !(source is TreeViewItem))
                source = VisualTreeHelper.GetParent(source);

            return source as TreeViewItem;
        }

        private void SourceList_Sorting(object sender, DataGridSortingEventArgs e)
        {
            // The DataGrid performs the name sort itself. This branch only predicts the direction
            // it will apply: ascending from unsorted, otherwise the opposite of the current one.
            // It also forgets the device-type direction, so the next device-type click starts
            // fresh.
            if (e.Column.SortMemberPath == NAME_COLUMN)
            {
                var direction = ListSortDirection.Ascending;
                if (e.Column.SortDirection != null)
                {
                    direction = e.Column.SortDirection == ListSortDirection.Ascending
                        ? ListSortDirection.Descending
                        : ListSortDirection.Ascending;
                }

                _nameColumnLatestSortDescription = new SortDescription(NAME_COLUMN, direction);
                _deviceTypeColumnLatestSortDescription = new SortDescription();

            }
            else if (e.Column.SortMemberPath == DEVICE_TYPE_COLUMN)
            {
                // Marking the event handled stops the DataGrid's own sort, so the two-key order
                // below is kept. Direction comes from the remembered device-type sort, else from
                // the column's current arrow, else ascending. Example: the first click gives
                // DeviceType ascending then Name ascending; the next click gives DeviceType
                // descending.
                e.Handled = true;

                var column = e.Column;
                var direction = ListSortDirection.Ascending;
                if (!string.IsNullOrEmpty(_deviceTypeColumnLatestSortDescription.PropertyName))
                {
                    direction = _deviceTypeColumnLatestSortDescription.Direction == ListSortDirection.Ascending
                        ? ListSortDirection.Descending
                        : ListSortDirection.Ascending;
                }
                else if (column.SortDirection != null)
                {
                    direction = column.SortDirection == ListSortDirection.Ascending
                        ? ListSortDirection.Descending
                        : ListSortDirection.Ascending;
                }

                _deviceTypeColumnLatestSortDescription = new SortDescription(DEVICE_TYPE_COLUMN, direction);
                // The header arrow is set by hand because the DataGrid did not sort this column.
                column.SortDirection = direction;

                SourceList.Items.SortDescriptions.Clear();
                SourceList.Items.SortDescriptions.Add(_deviceTypeColumnLatestSortDescription);

                if (!string.IsNullOrEmpty(_nameColumnLatestSortDescription.PropertyName))
                {
                    SourceList.Items.SortDescriptions.Add(_nameColumnLatestSortDescription);
                }
                else
                {
                    SourceList.Items.SortDescriptions.Add(new SortDescription(NAME_COLUMN, ListSortDirection.Ascending));
                }

                SourceList.Items.Refresh();
            }
            else
            {
                // Any other column resets the device-type memory, so its direction is read from
                // the column next time.
                _deviceTypeColumnLatestSortDescription = new SortDescription();
            }
        }
        /// <summary>
        /// Read from application settings on each get, with no change notification.
        /// </summary>
        public bool IsTreeViewDeferredScrollingEnabled
        {
            get => Properties.Settings.Default.EnableFolderTagsTreeDeferredScrolling;
        }
    }
}
