/*
 * Holds the tree view builder given to the constructor and returns it unchanged through
 * TreeViewBuilder; whatever is passed, null included, is stored as is.
 */
namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public class TreeViewManager : ITreeViewManager
    {
        private readonly ITreeViewBuilder _treeViewBuilder;

        /// <summary>
        /// Constructor
        /// </summary>
        public TreeViewManager(ITreeViewBuilder treeViewBuilder)
        {
            _treeViewBuilder = treeViewBuilder;
        }

        public ITreeViewBuilder TreeViewBuilder
        {
            get { return _treeViewBuilder; }
        }
    }
}
