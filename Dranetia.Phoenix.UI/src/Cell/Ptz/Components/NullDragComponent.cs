/*
 * Drag component that does nothing: Drag completes at once, event handlers are dropped and error
 * conditions are not kept.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class NullDragComponent : IDragComponent
    {
        public Task Drag(Point pointPercentagesStart, Point pointPercentagesEnd, bool slide)
        {
            return Task.FromResult(false);
        }

        #region IPtzComponent
        public event EventHandler CommandExecuted { add { } remove { } }
        /// <summary>
        /// Each read builds a new empty list, so conditions added through it are lost.
        /// </summary>
        public System.Collections.Generic.IList<PtzErrorCondition> ErrorConditions => new System.Collections.Generic.List<PtzErrorCondition>();
        #endregion
    }
}
