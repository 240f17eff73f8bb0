// Stand-in for GongSolutions.Wpf.DragDrop's IDragInfo: what is being dragged and from where.
using System.Collections;
using System.Windows;

namespace GongSolutions.Wpf.DragDrop
{
    public interface IDragInfo
    {
        object Data { get; set; }

        object SourceItem { get; }

        IEnumerable SourceCollection { get; }

        DragDropEffects Effects { get; set; }
    }
}
