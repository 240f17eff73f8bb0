// Stand-in for GongSolutions.Wpf.DragDrop's DefaultDropHandler: moves the dragged item within or between lists.
using System.Collections;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public class DefaultDropHandler : IDropTarget
    {
        /// <summary>
        /// Data can be dropped when the target list is a changeable list.
        /// </summary>
        public static bool CanAcceptData(IDropInfo dropInfo)
        {
            return dropInfo?.Data != null && dropInfo.TargetCollection is IList list && !list.IsReadOnly;
        }

        public virtual void DragOver(IDropInfo dropInfo)
        {
            if (CanAcceptData(dropInfo))
            {
                // Always a move here, while the real handler offers a copy when the Control key is
                // held.
                dropInfo.Effects = DragDropEffects.Move;
                dropInfo.DropTargetAdorner = DropTargetAdorners.Insert;
            }
        }

        public virtual void Drop(IDropInfo dropInfo)
        {
            if (!CanAcceptData(dropInfo))
            {
                return;
            }
            var target = (IList)dropInfo.TargetCollection;
            int insertIndex = dropInfo.InsertIndex;
            if (dropInfo.DragInfo?.SourceCollection is IList source && source.Contains(dropInfo.Data))
            {
                int index = source.IndexOf(dropInfo.Data);
                if (source == target && index < insertIndex)
                {
                    insertIndex--;
                }
                source.RemoveAt(index);
            }
            if (insertIndex < 0 || insertIndex > target.Count)
            {
                insertIndex = target.Count;
            }
            target.Insert(insertIndex, dropInfo.Data);
        }
    }
}
