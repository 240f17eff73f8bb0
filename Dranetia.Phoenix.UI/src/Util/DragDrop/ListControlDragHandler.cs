/*
 * Each override calls only its base method, so list drags behave exactly as the library's default
 * drag handler.
 */
using GongSolutions.Wpf.DragDrop;

namespace Dranetia.Phoenix.UI.Util.DragDrop
{
    public class ListControlDragHandler: DefaultDragHandler
    {
        public override void StartDrag(IDragInfo dragInfo)
        {
            base.StartDrag(dragInfo);
        }
        public override void DragCancelled()
        {
            base.DragCancelled();
        }
        public override void Dropped(IDropInfo dropInfo)
        {
            base.Dropped(dropInfo);
        }
    }
}
