using GongSolutions.Wpf.DragDrop;
using System.Windows;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
    /// <summary>
    /// Handles drop events for list controls.
    /// Mostly forwards to the default drop handler with some extras.
    /// </summary>
    public class ListControlDropHandler : DefaultDropHandler
    {
        /// <summary>
        /// Adorner type set on every accepted drag-over.
        /// </summary>
        private readonly System.Type _dropTargetAdornerType;
        private readonly IDragDropListControl _listControl;

        public ListControlDropHandler(IDragDropListControl listControl, System.Type dropTargetAdornerType)
        {
            _listControl = listControl;
            _dropTargetAdornerType = dropTargetAdornerType;
        }

        /// <summary>
        /// Data that CanAcceptData rejects leaves the effects unchanged, so the drop is not
        /// accepted.
        /// </summary>
        public override void DragOver(IDropInfo dropInfo)
        {
            if (CanAcceptData(dropInfo))
            {
                AcceptDragOver(dropInfo);
            }
        }

        public override void Drop(IDropInfo dropInfo)
        {
            // The list control gets a chance to act before the move; setting CancelDrop
            // stops the drop.
            var eventArgs = new BeforeDropArgs();
            _listControl.OnBeforeDrop(dropInfo, eventArgs);
            if (eventArgs.CancelDrop)
            {
                return;
            }

            base.Drop(dropInfo);
            _listControl.OnDropOccurred(dropInfo);
        }

        internal void AcceptDragOver(IDropInfo dropInfo)
        {
            dropInfo.Effects = DragDropEffects.Move;
            dropInfo.DropTargetAdorner = _dropTargetAdornerType;
        }
    }
}
