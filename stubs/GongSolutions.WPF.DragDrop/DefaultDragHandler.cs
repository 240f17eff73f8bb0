// Stand-in for GongSolutions.Wpf.DragDrop's DefaultDragHandler: drags the source item as a move.
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public class DefaultDragHandler : IDragSource
    {
        public virtual void StartDrag(IDragInfo dragInfo)
        {
            dragInfo.Data = dragInfo.SourceItem;
            dragInfo.Effects = dragInfo.Data != null ? DragDropEffects.Copy | DragDropEffects.Move : DragDropEffects.None;
        }

        public virtual void Dropped(IDropInfo dropInfo)
        {
        }

        public virtual void DragCancelled()
        {
        }
    }
}
