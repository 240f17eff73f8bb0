using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Prime.SourceList.FolderView;
using Dranetia.Phoenix.Common.Windows;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Utils;

namespace Dranetia.Phoenix.UI.Tags
{
    /// <summary>
    /// The folder tags tab of the tags window: the signed-in system's folder tags as a tree with the data sources
    /// linked to each, the data sources in no folder, and the other tags. Moving a data source into a folder links
    /// it to the folder's tag, moving it out unlinks it; moving a folder changes its tag's parent.
    /// </summary>
    public class FolderTagsViewModel : CommonViewModelBase
    {
        private readonly ISecurityManager _securityManager;
        private bool _autoCloseDataSourceDetailPanel;
        private bool _hasManageTagsPermission;

        /// <summary>
        /// The system's node, the root of the folder tree.
        /// </summary>
        public TreeNodeModel currentSystemNode;

        public FolderTagsViewModel(ISecurityManager securityManager, ICommonGlobalWindowManager globalWindowManager)
        {
            _securityManager = securityManager;
            GlobalWindowManager = globalWindowManager;
        }

        public ICommonGlobalWindowManager GlobalWindowManager { get; }

        public ObservableCollection<TreeNodeModel> FolderTree { get; } = new ObservableCollection<TreeNodeModel>();

        public ObservableCollection<ISerDataSource> DataSourcesNotInAFolder { get; } = new ObservableCollection<ISerDataSource>();

        public ObservableCollection<ISerTag> NonFolderTags { get; } = new ObservableCollection<ISerTag>();

        public bool AutoCloseDataSourceDetailPanel
        {
            get => _autoCloseDataSourceDetailPanel;
            set => Set(nameof(AutoCloseDataSourceDetailPanel), ref _autoCloseDataSourceDetailPanel, value);
        }

        public bool HasManageTagsPermission
        {
            get => _hasManageTagsPermission;
            private set => Set(nameof(HasManageTagsPermission), ref _hasManageTagsPermission, value);
        }

        /// <summary>
        /// Set when a change was made that the other tag views have to reload for.
        /// </summary>
        public bool SendRefreshTagsMessage { get; set; }

        /// <summary>
        /// Read from the security manager on every use, so each load works on whichever system is
        /// signed in at that moment.
        /// </summary>
        private ISerSystem System => _securityManager.SerSystem;

        /// <summary>
        /// Rebuilds the folder tree from the system's folder tags. A tag whose parent ID matches no
        /// folder tag, including one whose parent is the system itself, is placed directly under
        /// the system node.
        /// </summary>
        public async Task LoadAllFolderTags()
        {
            var system = System;
            if (system == null)
            {
                return;
            }

            HasManageTagsPermission = _securityManager.SerUser != null && await _securityManager.SerUser.HasAddPublicTagPermission();
            var folderTags = await system.GetAllFolderTags();
            var systemNode = new SystemTreeNodeModel(system);
            var nodes = folderTags.Where(t => t.Folder).Select(t => new FolderTagTreeNodeModel(t)).ToList();
            foreach (var node in nodes)
            {
                // Every node is created before any is attached, so a child finds its parent
                // whatever order the tags arrive in. If two folders share an ID, the first one
                // listed is taken as the parent.
                var parent = (TreeNodeModel)nodes.FirstOrDefault(n => n.ID == node.ParentID) ?? systemNode;
                AddChild(parent, node);
            }

            // The new tree replaces the old one only after it is fully built, so FolderTree never
            // holds a half-built tree.
            currentSystemNode = systemNode;
            FolderTree.Clear();
            FolderTree.Add(systemNode);
        }

        public async Task LoadAllDataSourcesInAFolder(bool refresh)
        {
            var system = System;
            if (system == null || currentSystemNode == null)
            {
                return;
            }

            // The data source nodes under each folder are replaced from the folder tag's linked
            // resources, with one request per folder. A folder with no linked resources sends no
            // request.
            foreach (var folder in AllNodes(currentSystemNode).OfType<FolderTagTreeNodeModel>().ToList())
            {
                // Copied first, because removing from Children while enumerating it would throw.
                foreach (var child in folder.Children.OfType<DataSourceTreeNodeModel>().ToList())
                {
                    folder.Children.Remove(child);
                }
                var ids = folder.Tag.ResourceRefs.Value.Select(r => r.Id).ToList();
                if (ids.Count == 0)
                {
                    continue;
                }
                foreach (var dataSource in await system.GetDataSourcesByIdsAsync(ids))
                {
                    AddChild(folder, new DataSourceTreeNodeModel(dataSource, folder.ID));
                }
            }
        }

        public async Task LoadAllDataSourcesNotInAFolder(bool refresh)
        {
            var system = System;
            if (system == null)
            {
                return;
            }

            var folderTags = await system.GetAllFolderTags();
            // A data source counts as in a folder if any folder tag links its ID. IDs are compared
            // as exact strings.
            var linked = new HashSet<string>(folderTags.Where(t => t.Folder).SelectMany(t => t.ResourceRefs.Value).Select(r => r.Id));
            var dataSources = await system.GetAllDataSourcesAsync();
            // Cleared only after both requests return, so a failed request leaves the previous
            // list in place.
            DataSourcesNotInAFolder.Clear();
            foreach (var dataSource in dataSources.Where(d => !linked.Contains(d.ID)))
            {
                DataSourcesNotInAFolder.Add(dataSource);
            }
        }

        public async Task LoadNonFolderTags(bool refresh)
        {
            var system = System;
            if (system == null)
            {
                return;
            }

            var systemIds = new List<string> { system.ID };
            var tags = refresh ? await _securityManager.Repository.Tags.Refresh(systemIds) : await _securityManager.Repository.Tags.GetAll(systemIds);
            NonFolderTags.Clear();
            foreach (var tag in tags.Where(t => !t.Folder))
            {
                NonFolderTags.Add(tag);
            }
        }

        public TreeNodeModel FindTreeNodeModelById(string id)
        {
            // Searches the system node and every folder and data source node under it. Returns
            // null before the first load.
            return currentSystemNode == null ? null : AllNodes(currentSystemNode).FirstOrDefault(n => n.ID == id);
        }

        /// <summary>
        /// Links the data sources to the folder's tag. Item1 of the result counts those linked, Item2 those that
        /// failed; with showError a failure is reported here.
        /// </summary>
        public async Task<Tuple<int, int>> MoveDataSourcesFromListToTree(FolderTagTreeNodeModel newParent, IList<ISerDataSource> dataSources, bool showError = false)
        {
            // Each data source is linked on its own, so one failure does not stop the rest. A data
            // source that fails stays in DataSourcesNotInAFolder.
            int linked = 0;
            int failed = 0;
            foreach (var dataSource in dataSources)
            {
                if (await Link(newParent.Tag, dataSource))
                {
                    linked++;
                    DataSourcesNotInAFolder.Remove(dataSource);
                    AddChild(newParent, new DataSourceTreeNodeModel(dataSource, newParent.ID));
                }
                else
                {
                    failed++;
                }
            }

            if (linked > 0)
            {
                SendRefreshTagsMessage = true;
            }
            if (showError && failed > 0)
            {
                GlobalWindowManager.ShowErrorDialog(new ErrorDialogViewModel(PhoenixStrings.FolderTagsErrorMultiTitle,
                    string.Format(PhoenixStrings.CameraNotAddedToFolderTagMultiError, failed, dataSources.Count)));
            }
            return Tuple.Create(linked, failed);
        }

        public async Task MoveDataSourceFromTreeToList(TreeNodeModel item)
        {
            var node = item as DataSourceTreeNodeModel;
            var folder = node?.Parent as FolderTagTreeNodeModel;
            // Only a data source node directly under a folder can be unlinked. If unlinking fails,
            // the tree and the list are left as they were.
            if (folder == null || !await Unlink(folder.Tag, node.DataSource))
            {
                return;
            }

            folder.Children.Remove(node);
            // Keeps the same data source from being listed twice.
            if (!DataSourcesNotInAFolder.Contains(node.DataSource))
            {
                DataSourcesNotInAFolder.Add(node.DataSource);
            }
            SendRefreshTagsMessage = true;
        }

        public async Task MoveDataSourceWithinTree(FolderTagTreeNodeModel oldParent, FolderTagTreeNodeModel newParent, DataSourceTreeNodeModel node)
        {
            // Linking to the new folder comes first, and if it fails nothing changes. If the later
            // unlink from the old folder fails, the data source stays shown in both folders,
            // matching its links.
            if (node == null || newParent == null || oldParent == newParent || !await Link(newParent.Tag, node.DataSource))
            {
                return;
            }

            if (oldParent != null && await Unlink(oldParent.Tag, node.DataSource))
            {
                oldParent.Children.Remove(node);
            }
            AddChild(newParent, new DataSourceTreeNodeModel(node.DataSource, newParent.ID));
            SendRefreshTagsMessage = true;
        }

        /// <summary>
        /// Moves the folder under newParent; a null parent puts it directly under the system.
        /// </summary>
        public async Task MoveFolderWithinTree(FolderTagTreeNodeModel folder, FolderTagTreeNodeModel newParent)
        {
            // Refuses a move under the folder itself or any of its descendants, which would make
            // the folder its own ancestor.
            if (folder == null || folder == newParent || (newParent != null && AllNodes(folder).Contains(newParent)))
            {
                return;
            }

            var oldParentId = folder.Tag.ParentId;
            // The tag's parent is changed before saving because SaveAsync saves the tag as it
            // stands. A failed or throwing save restores the old parent and leaves the tree
            // untouched.
            folder.Tag.ParentId = newParent?.ID ?? folder.Tag.SystemId;
            bool saved;
            try
            {
                saved = (await folder.Tag.SaveAsync()).IsSuccess;
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                saved = false;
            }
            if (!saved)
            {
                folder.Tag.ParentId = oldParentId;
                return;
            }

            // The tree is changed only after the save succeeds.
            folder.Parent?.Children.Remove(folder);
            folder.ParentID = folder.Tag.ParentId;
            AddChild((TreeNodeModel)newParent ?? currentSystemNode, folder);
            SendRefreshTagsMessage = true;
        }

        private static void AddChild(TreeNodeModel parent, TreeNodeModel child)
        {
            // Parent is set so that a later move can remove the node from its current parent.
            child.Parent = parent;
            parent.Children.Add(child);
        }

        private static IEnumerable<TreeNodeModel> AllNodes(TreeNodeModel root)
        {
            // Depth-first, with each parent before its children. Each Children list is copied
            // before it is walked, so callers may change the tree while enumerating.
            yield return root;
            foreach (var child in root.Children.ToList())
            {
                foreach (var node in AllNodes(child))
                {
                    yield return node;
                }
            }
        }

        private static async Task<bool> Link(ISerTag tag, ISerDataSource dataSource)
        {
            // Exceptions are logged and returned as false, so callers treat a throw the same as a
            // refused link. Unlink follows the same rule.
            try
            {
                return await tag.AddLinkedDataSources(new List<ISerDataSource> { dataSource });
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                return false;
            }
        }

        private static async Task<bool> Unlink(ISerTag tag, ISerDataSource dataSource)
        {
            try
            {
                return await tag.RemoveLinkedDataSources(new List<ISerDataSource> { dataSource });
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                return false;
            }
        }
    }
}
