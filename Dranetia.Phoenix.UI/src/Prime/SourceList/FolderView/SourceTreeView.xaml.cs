using Dranetia.Phoenix.UI.Properties;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public partial class SourceTreeView : UserControl {
        /// <summary>
        /// The value is read from user settings on every access, so a changed setting takes effect
        /// the next time this property is read.
        /// </summary>
        public bool IsTreeViewDeferredScrollingEnabled
        {
            get { return Settings.Default.EnableFolderTagsTreeDeferredScrolling; }
        }

        private void TreeViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            (DataContext as SourceListViewModel)?.TreeViewItemExpandedCommand.Execute(e);
        }

        private void TreeViewItem_Collapsed(object sender, RoutedEventArgs e)
        {
            (DataContext as SourceListViewModel)?.TreeViewItemCollapsedCommand.Execute(e);
        }

        /// <summary>
        /// The tree selects one node at a time; the view model's selection follows it, so the
        /// context menu acts on the selected camera.
        /// </summary>
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            if (DataContext is SourceListViewModel viewModel)
            {
                viewModel.SelectedTreeViewItems.Clear();
                if (e.NewValue is TreeNodeModel node)
                {
                    viewModel.SelectedTreeViewItems.Add(node);
                }
            }
        }
    }

    public partial class SourceTreeView : System.Windows.Controls.UserControl, System.Windows.Markup.IComponentConnector {
        /// <summary>
        /// Initializes a new instance of the <see cref="SourceTreeView"/> class.
        /// </summary>
        public SourceTreeView()
        {
            InitializeComponent();
        }
    }
}
