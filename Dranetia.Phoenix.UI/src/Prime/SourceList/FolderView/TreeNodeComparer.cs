/*
 * Orders tree nodes for BuildHierarchy: uncategorized folders after every other node, and all
 * other nodes by NaturalCompare of their captions.
 */
using Dranetia.Phoenix.Common.Extensions;
using System.Collections;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Prime.SourceList.FolderView
{
    public class TreeNodeComparer : IComparer, IComparer<TreeNodeModel>
    {
        public int Compare(object x, object y)
        {
            TreeNodeModel nodeX = x as TreeNodeModel;
            TreeNodeModel nodeY = y as TreeNodeModel;
            if (nodeX != null && nodeY != null)
            {
                return Compare(nodeX, nodeY);
            }
            // A null or non-node argument compares equal to anything, leaving its position to the
            // sort.
            return 0;
        }

        public int Compare(TreeNodeModel node1, TreeNodeModel node2)
        {
            // Two uncategorized folders tie, and their relative order is left to the sort.
            if (node1 is UncategorizedFolderTagTreeNodeModel && node2 is UncategorizedFolderTagTreeNodeModel)
            {
                return 0;
            }
            if (node1 is UncategorizedFolderTagTreeNodeModel)
            {
                return 1;
            }
            if (node2 is UncategorizedFolderTagTreeNodeModel)
            {
                return -1;
            }
            return node1.Caption.NaturalCompare(node2.Caption);
        }
    }
}
