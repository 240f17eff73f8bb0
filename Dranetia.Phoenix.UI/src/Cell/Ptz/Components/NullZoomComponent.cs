/*
 * Zoom component for cameras without zoom. Every property reads as false or zero and discards
 * writes, every zoom command returns a task that has already completed, and the update-scheduling
 * methods do nothing.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class NullZoomComponent : IZoomComponent
    {
        /// <summary>
        /// Fixed at a velocity of zero and an interval of TimeSpan.MaxValue.
        /// </summary>
        protected int ContinuousZoomVelocity => 0;
        protected TimeSpan ZoomUpdateInterval => TimeSpan.MaxValue;
        /// <summary>
        /// The setters discard the value, so a caller that sets any of these properties reads back
        /// false or 0.
        /// </summary>
        public bool ZoomUpdatesEnabled { get { return false; } set { } }
        public int CurrentZoomPercentage { get { return 0; } set { } }
        public bool CameraGivesZoomFeedback { get { return false; } set { } }
        public bool CameraCanZoom { get { return false; } set { } }
        public bool IsZoomToBoxAvailable { get { return false; } set { } }

        /// <summary>
        /// Completed Task&lt;bool&gt; values are returned as plain Task, so the caller's await
        /// finishes at once without an error.
        /// </summary>
        public Task ZoomInContinuous() { return Task.FromResult(true); }
        public Task ZoomOutContinuous() { return Task.FromResult(true); }
        public Task ZoomToPercent(int zoomPercent) { return Task.FromResult(true); }

        public Task ZoomIn() { return Task.FromResult(true); }

        public Task ZoomIn(TimeSpan duration) { return Task.FromResult(true); }

        public Task ZoomInOnPoint(Point point, TimeSpan duration) { return Task.FromResult(true); }

        public Task ZoomOut() { return Task.FromResult(true); }

        public Task ZoomOut(TimeSpan duration) { return Task.FromResult(true); }

        public Task ZoomOutOnPoint(Point point, TimeSpan duration) { return Task.FromResult(true); }

        public Task Stop() { return Task.FromResult(true); }

        public void StopCurrentZoomUpdate() { }

        public void ScheduleZoomUpdate() { }

        public Task ZoomToBox(ZoomToBoxData zoomData, int videoRotation)
        {
            return Task.CompletedTask;
        }

        public void Initialize(IPtzAdapter ptzAdapter) { }
        #region IPtzComponent
        public event EventHandler CommandExecuted { add { } remove { } }
        /// <summary>
        /// A new list is built on each read, so added conditions are not kept.
        /// </summary>
        public IList<PtzErrorCondition> ErrorConditions => new List<PtzErrorCondition>();
        #endregion
    }
}
