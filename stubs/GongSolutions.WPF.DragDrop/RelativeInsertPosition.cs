// Stand-in for GongSolutions.Wpf.DragDrop's RelativeInsertPosition: where a drop lands relative to the item under it.
using System;

namespace GongSolutions.Wpf.DragDrop
{
    [Flags]
    public enum RelativeInsertPosition
    {
        None = 0,
        BeforeTargetItem = 1,
        AfterTargetItem = 2,
        TargetItemCenter = 4
    }
}
