/*
 * Expandable folder node built from a tag. A tag with no parent is attached directly to its
 * system, and in CompareTo folders sort before other node types.
 */
using Dranetia.Serenity.Interfaces;
using System;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public class FolderTagTreeNodeModel : TreeNodeModel
    {
        public FolderTagTreeNodeModel(ISerTag tag)
            : base(tag.Name)
        {
            // This writes into the tag object itself, so after the node is built the tag's
            // ParentId stays set to its system id.
            if (string.IsNullOrEmpty(tag.ParentId))
            {
                tag.ParentId = tag.SystemId;
            }
            ID = tag.ID;
            ParentID = tag.ParentId;
            Tag = tag;
        }

        public override bool CanAcceptChildren => true;

        public ISerTag Tag { get; private set; }

        public override bool IsExpandable => true;
        public override int CompareTo(object obj)
        {
            if (obj is FolderTagTreeNodeModel)
            {
                return base.CompareTo(obj);
            }
            return -1;
        }
    }
}
