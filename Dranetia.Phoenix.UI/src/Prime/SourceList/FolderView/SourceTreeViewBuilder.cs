/*
 * Turns flat lists of systems, tags and data sources into a forest of tree nodes for the source
 * list. Each system becomes a node, each tag a folder node, and each data source a leaf under the
 * first folder that references it. Data sources that no folder claims can be placed in one
 * uncategorized folder per system, or directly under their system. Folder expansion is restored
 * from a saved state map keyed by GetTreeNodeStateKey. All nodes are first collected in one flat
 * list with ID and ParentID set; BuildHierarchy then sorts and links them and returns only the
 * roots.
 */
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Serenity.Enums;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Resources;
using Dranetia.Serenity.Utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public class SourceTreeViewBuilder : ITreeViewBuilder
    {
        /// <summary>
        /// includeDataSourceWithNoTag keeps data sources no folder references,
        /// includeFoldersWithNoDataSources keeps folders without present data sources, and
        /// addUncategorizedFolder groups leftovers per system instead of placing them straight
        /// under the system. A null state map leaves expansion untouched.
        /// </summary>
        public IList<TreeNodeModel> BuildTreeView(IList<ISerSystem> systems, IList<ISerTag> tags, IList<ISerDataSource> dataSources, bool includeDataSourceWithNoTag = true, bool includeFoldersWithNoDataSources = true, bool addUncategorizedFolder = true, IDictionary<string, FolderTagState> savedFolderTagState = null)
        {
            IList<TreeNodeModel> treeNodeModelList = new List<TreeNodeModel>();

            // Keyed by unique id, so two data sources with the same id make ToDictionary throw.
            // Entries are removed as folders claim them, so whatever remains afterwards is the
            // unassigned set.
            Dictionary<string, ISerDataSource> dataSourceDict = dataSources.ToDictionary(d => d.GetUniqueId(), d => d);

            foreach (ISerSystem phoenixSystem in systems)
            {
                SystemTreeNodeModel s = new SystemTreeNodeModel(phoenixSystem);

                treeNodeModelList.Add(s);
            }

            List<string> expandedFolderTagIds = new List<string>();
            // When such folders are excluded, collect the ids of folders that reference at least
            // one passed-in data source, plus all their ancestors, so the path from the system
            // down to them stays intact.
            if (includeFoldersWithNoDataSources == false)
            {
                Dictionary<string, ISerTag> tagLookup = tags.ToDictionary(d => d.ID, d => d);
                foreach (var tag in tags.Where(t => t.ResourceRefs?.Value != null && t.ResourceRefs.Value.Any(r => r.Type == "DataSource")).ToList())
                {
                    bool foundDataSourceRef = false;
                    foreach (var resourceRef in tag.ResourceRefs.Value.Where(r => r.Type == "DataSource"))
                    {
                        // A reference counts only if a matching data source was passed in; the key
                        // is built with the tag's SystemId.
                        if (dataSourceDict.ContainsKey(resourceRef.GetUniqueId(tag.SystemId)))
                        {
                            foundDataSourceRef = true;
                            break;
                        }
                    }
                    if (foundDataSourceRef)
                    {
                        expandedFolderTagIds.Add(tag.ID);

                        //For folder tag add its parents as well
                        string parentTagId = tag.ParentId;
                        // Climbs until a tag with a null ParentId, adding every ancestor id;
                        // folders sharing ancestors add the same id more than once, and the list
                        // is only used with Contains.
                        while (parentTagId != null)
                        {
                            expandedFolderTagIds.Add(parentTagId);
                            parentTagId = tagLookup[parentTagId].ParentId;
                        }
                    }
                }
            }

            // Tags are visited in list order, so when two folders reference the same data source
            // the earlier tag gets it and the later one finds it already removed.
            foreach (var tag in tags)
            {
                if (includeFoldersWithNoDataSources || expandedFolderTagIds.Contains(tag.ID))
                {
                    FolderTagTreeNodeModel folderTagTreeNodeModel = new FolderTagTreeNodeModel(tag);
                    this.SetIsExpandedFromState(folderTagTreeNodeModel, savedFolderTagState);
                    treeNodeModelList.Add(folderTagTreeNodeModel);

                    if (tag.ResourceRefs?.Value != null)
                    {
                        foreach (var resourceRef in tag.ResourceRefs.Value.Where(r => r.Type == "DataSource"))
                        {
                            if (dataSourceDict.ContainsKey(resourceRef.GetUniqueId(tag.SystemId)))
                            {
                                var dataSource = dataSourceDict[resourceRef.GetUniqueId(tag.SystemId)];
                                // Removing the entry keeps each data source under a single parent
                                // and leaves only unclaimed ones for the pass below.
                                dataSourceDict.Remove(resourceRef.GetUniqueId(tag.SystemId));
                                DataSourceTreeNodeModel dataSourceTreeNodeModel = new DataSourceTreeNodeModel(dataSource, tag.ID);
                                treeNodeModelList.Add(dataSourceTreeNodeModel);
                            }
                        }
                    }
                }
            }

            if (includeDataSourceWithNoTag)
            {
                // Anything left in our dictionary gets added to [Uncategorized folder] or is added directly under system as datasource.
                foreach (ISerDataSource dataSource in dataSourceDict.Values)
                {
                    // Without an uncategorized folder, a leftover data source hangs directly under
                    // its system node.
                    string parentId = dataSource.SystemId;

                    if (addUncategorizedFolder)
                    {
                        // Reuses the folder already made for this system, so each system gets at
                        // most one. Its ID is a fresh GUID, so the data source must point at that
                        // ID rather than at the system.
                        UncategorizedFolderTagTreeNodeModel uncategorizedFolderTagTreeNodeModel = treeNodeModelList.OfType<UncategorizedFolderTagTreeNodeModel>().FirstOrDefault(t => t.ParentID == parentId);
                        if (uncategorizedFolderTagTreeNodeModel == null)
                        {
                            uncategorizedFolderTagTreeNodeModel = new UncategorizedFolderTagTreeNodeModel(dataSource.SystemId);
                            parentId = uncategorizedFolderTagTreeNodeModel.ID;
                            treeNodeModelList.Add(uncategorizedFolderTagTreeNodeModel);
                        }
                        else
                        {
                            parentId = uncategorizedFolderTagTreeNodeModel.ID;
                        }

                        this.SetIsExpandedFromState(uncategorizedFolderTagTreeNodeModel, savedFolderTagState);
                    }

                    DataSourceTreeNodeModel dataSourceTreeNodeModel = new DataSourceTreeNodeModel(dataSource, parentId);

                    treeNodeModelList.Add(dataSourceTreeNodeModel);
                }
            }

            // BuildHierarchy links by ID, so IDs must be unique across systems, folders and data
            // sources, or its ToDictionary throws.
            return BuildHierarchy(treeNodeModelList);
        }

        private void SetIsExpandedFromState(TreeNodeModel treeNode, IDictionary<string, FolderTagState> savedFolderTagState)
        {
            // Nodes that cannot expand are left as they are.
            if (treeNode.IsExpandable)
            {
                // Default to collapsed
                FolderTagState state = FolderTagState.Collapsed;

                // A node with no saved entry keeps its current IsExpanded; a saved Expanded value
                // expands it, and any other saved value collapses it.
                if (savedFolderTagState != null && savedFolderTagState.TryGetValue(GetTreeNodeStateKey(treeNode), out state))
                {
                    treeNode.IsExpanded = state == FolderTagState.Expanded;
                }
            }
        }

        /// <summary>
        /// Builds the hierarchy. 
        /// Trees define hierarchies by having each node have a parent id. So System > Folder > [Folder] or Source > Source, if this process was skipped we would have a flat list.
        /// </summary>
        /// <param name="treeNodeList">The node list.</param>
        /// <returns></returns>
        internal static List<TreeNodeModel> BuildHierarchy(IEnumerable<TreeNodeModel> treeNodeList)
        {
            // Sorting before linking means each parent's Children are filled in comparer order:
            // uncategorized folders last, all others by caption.
            List<TreeNodeModel> tmpList = treeNodeList.ToList();
            tmpList.Sort(new TreeNodeComparer());
            // Throws on duplicate IDs.
            Dictionary<string, TreeNodeModel> treeNodeModelLookup = tmpList.ToDictionary(n => n.ID, n => n);
            List<TreeNodeModel> rootNodes = new List<TreeNodeModel>();
            foreach (TreeNodeModel treeNodeModel in tmpList)
            {
                // Nodes with a null or empty ParentID, such as system nodes, become roots.
                if (!string.IsNullOrEmpty(treeNodeModel.ParentID))
                {
                    if (treeNodeModelLookup.TryGetValue(treeNodeModel.ParentID, out TreeNodeModel parent))
                    {
                        treeNodeModel.Parent = parent;
                        parent.Children.Add(treeNodeModel);
                    }
                    else
                    {
                        // An orphan whose parent is missing is logged and dropped: it is neither
                        // linked to a parent nor returned as a root.
                        Log.Error($"Could not find parent {treeNodeModel.ParentID} for TreeNodeModel {treeNodeModel.ID}");
                    }
                }
                else //must be a root node
                {
                    rootNodes.Add(treeNodeModel);
                }
            }
            return rootNodes;
        }

        /// <summary>
        /// Key into the saved state map. Uncategorized folders get a new GUID on every build, so
        /// their key comes from the parent system id; for example, parent "sys1" gives
        /// "sys1_UncategorizedFolderTagTreeNodeModel".
        /// </summary>
        public static string GetTreeNodeStateKey(TreeNodeModel treeNode)
        {
            if (treeNode is UncategorizedFolderTagTreeNodeModel)
            {
                // Uncategorized Folder Tag does not have an Id saved in the database and should only have one instance per Parent.
                return string.Format("{0}_UncategorizedFolderTagTreeNodeModel", treeNode.ParentID);
            }
            else
            {
                return treeNode.ID;
            }
        }
    }
}
