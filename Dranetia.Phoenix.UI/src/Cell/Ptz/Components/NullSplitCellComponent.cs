/*
 * Split-cell component for cells without a split: no point is on a divider or in a PTZ-capable
 * view, the divider size and position read as zero, and position writes are discarded.
 */
using System.Windows;
using System.Collections.Generic;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class NullSplitCellComponent : ISplitCellComponent
    {
        public virtual bool IsPointOnDivider(Point cellPoint)
        {
            return false;
        }

        /// <summary>
        /// Virtual so subclasses can change the answer, as AlwaysInPtzViewSplitCellComponent does
        /// by returning true.
        /// </summary>
        public virtual bool IsPointInPtzableView(Point cellPoint)
        {
            return false;
        }

        #region IPtzComponent
        public event System.EventHandler CommandExecuted { add { } remove { } }
        /// <summary>
        /// A new list is built on each read, so added conditions are not kept.
        /// </summary>
        public IList<PtzErrorCondition> ErrorConditions => new List<PtzErrorCondition>();
        #endregion

        #region ISplitCellComponent
        public double DividerHeight => 0;
        public double DividerPosition { get => 0; set {  } }
        public double GetHeightOfBottomSubCell(Size totalViewSize) => 0;
        #endregion
    }
}
