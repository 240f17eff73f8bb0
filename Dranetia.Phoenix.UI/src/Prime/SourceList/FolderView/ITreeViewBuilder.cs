/*
 * Builds a list of tree nodes from systems, tags and data sources. Optional flags, each true by
 * default, decide whether untagged data sources, folders without data sources and an uncategorized
 * folder are included. An optional map keyed by string supplies saved folder tag state, and it
 * defaults to null.
 */
using System.Collections.Generic;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Enums;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public interface ITreeViewBuilder
    {
        IList<TreeNodeModel> BuildTreeView(IList<ISerSystem> systems, 
            IList<ISerTag> tags, 
            IList<ISerDataSource> dataSources,
            bool includeDataSourceWithNoTag = true,
            bool includeFoldersWithNoDataSources = true,
			bool addUncategorizedFolder = true,
            IDictionary<string, FolderTagState> savedFolderTagState = null);
    }
}
