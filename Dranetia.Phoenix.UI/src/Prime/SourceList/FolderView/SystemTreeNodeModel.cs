/*
 * Root node for a system: its ID is the system ID, it has no ParentID, and it starts expanded.
 */
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public class SystemTreeNodeModel : TreeNodeModel
    {
        public SystemTreeNodeModel(ISerSystem system)
            : base(system.Name)
        {
            ID = system.ID;
            IsExpanded = true;
        }

        public override bool CanAcceptChildren => false;

        public override bool IsExpandable => true;
    }
}
