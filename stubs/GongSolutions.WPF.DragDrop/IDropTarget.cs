// Stand-in for GongSolutions.Wpf.DragDrop's IDropTarget: decides on and performs drops.
namespace GongSolutions.Wpf.DragDrop
{
    public interface IDropTarget
    {
        void DragOver(IDropInfo dropInfo);

        void Drop(IDropInfo dropInfo);
    }
}
