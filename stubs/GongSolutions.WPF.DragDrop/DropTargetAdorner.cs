// Stand-in for GongSolutions.Wpf.DragDrop's DropTargetAdorner: the marker drawn over a drop target.
using System.Windows;
using System.Windows.Documents;

namespace GongSolutions.Wpf.DragDrop
{
    public abstract class DropTargetAdorner : Adorner
    {
        protected DropTargetAdorner(UIElement adornedElement)
            : base(adornedElement)
        {
            IsHitTestVisible = false;
        }

        public IDropInfo DropInfo { get; set; }
    }
}
