/*
 * Folder node that holds one system's untagged data sources. Its ID is a new GUID per instance, so
 * saved expansion state is looked up by parent system instead.
 */
using Dranetia.Phoenix.Common.Resources;
using System;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public class UncategorizedFolderTagTreeNodeModel : TreeNodeModel
    {
        public override bool CanAcceptChildren => true;

        public override bool IsExpandable => true;

        public UncategorizedFolderTagTreeNodeModel(String systemId)
            :base(PhoenixStrings.UncategorizedFolderTagsTitle)
        {
            ID = Guid.NewGuid().ToString();
            ParentID = systemId;
        }
    }
}
