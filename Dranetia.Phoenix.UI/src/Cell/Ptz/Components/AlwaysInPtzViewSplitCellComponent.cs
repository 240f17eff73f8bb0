/*
 * Split-cell component that treats every cell point as inside the PTZ-capable view.
 */
using System.Windows;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class AlwaysInPtzViewSplitCellComponent : NullSplitCellComponent
    {
        public override bool IsPointInPtzableView(Point cellPoint)
        {
            return true;
        }
    }
}
