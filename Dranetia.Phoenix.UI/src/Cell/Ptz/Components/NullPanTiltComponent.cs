/*
 * Pan-tilt component that does nothing: every movement and Stop completes at once, Rotation is
 * only stored and event handlers are dropped.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Video;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class NullPanTiltComponent : IPanTiltComponent
    {
        public VideoRotation Rotation { get; set; }

        public Task PanLeft() { return Task.CompletedTask; }

        public Task PanRight() { return Task.CompletedTask; }

        public Task TiltUp() { return Task.CompletedTask; }

        public Task TiltDown() { return Task.CompletedTask; }
        
        public Task Stop() { return Task.CompletedTask; }

        #region IPtzComponent
        public event EventHandler CommandExecuted { add { } remove { } }
        /// <summary>
        /// A fresh empty list is returned on each read, so added error conditions are not kept.
        /// </summary>
        public System.Collections.Generic.IList<PtzErrorCondition> ErrorConditions => new System.Collections.Generic.List<PtzErrorCondition>();
        #endregion
    }
}
