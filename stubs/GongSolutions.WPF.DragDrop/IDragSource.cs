// Stand-in for GongSolutions.Wpf.DragDrop's IDragSource: starts drags and hears how they ended.
namespace GongSolutions.Wpf.DragDrop
{
    public interface IDragSource
    {
        void StartDrag(IDragInfo dragInfo);

        void Dropped(IDropInfo dropInfo);

        void DragCancelled();
    }
}
