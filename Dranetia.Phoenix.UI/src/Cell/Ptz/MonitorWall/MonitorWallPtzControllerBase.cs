/*
 * Base for monitor-wall PTZ controllers, which supply six abstract single-step moves: zoom in and
 * out, pan left and right, tilt up and down. One nested component serves as both the zoom and the
 * pan-tilt component. Single-step calls go straight to those moves, while continuous calls run a
 * move once and then repeat it on the UI scheduler every MoveTick. Only one repeating move exists
 * at a time, because scheduling a new one first disposes the previous one, and Stop disposes it to
 * end the motion. Everything else on the component is an empty stub.
 */
using System;
using System.Reactive.Concurrency;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Cell.Ptz.Digital;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;
using Dranetia.Phoenix.Interfaces.Monitor;

namespace Dranetia.Phoenix.UI.Cell.Ptz.MonitorWall
{
    public abstract class MonitorWallPtzControllerBase : NullPtzController
    {
        protected readonly IRemoteMonitorService _remoteMonitorService;
        protected readonly ILocalMonitorService _localMonitorService;
        protected readonly MonitorCellModel _monitorCell;
        private readonly IScheduler _scheduler;
        /// <summary>
        /// Handle for the current repeating move; disposing it ends the motion.
        /// </summary>
        private IDisposable _scheduledAction;

        protected MonitorWallPtzControllerBase(MonitorCellModel monitorCell, MonitorWallTabEnvironment tabEnvironment)
        {
            _monitorCell = monitorCell;
            _remoteMonitorService = tabEnvironment.RemoteMonitorService;
            _localMonitorService = tabEnvironment.LocalMonitorService;
            // The UI scheduler runs the periodic repeats, so each repeated move starts on that
            // scheduler.
            _scheduler = tabEnvironment.SchedulerFactory.GetUIScheduler();

            var ptzComponent = new PTZComponent(this);
            Zoom = ptzComponent;
            PanTilt = ptzComponent;
        }

        public override IZoomComponent Zoom { get; }

        public override IPanTiltComponent PanTilt { get; }

        protected abstract Task ZoomIn();
        protected abstract Task ZoomOut();
        protected abstract Task PanLeft();
        protected abstract Task PanRight();
        protected abstract Task TiltUp();
        protected abstract Task TiltDown();

        /// <summary>
        /// Calls Stop first, so switching from panning left to tilting up, for example, cancels the
        /// pan. The first run's task is returned to the caller. Tasks from later periodic runs are
        /// not awaited or observed here.
        /// </summary>
        private Task Schedule(Func<Task> action)
        {
            Stop();
            Task t = action();
            _scheduledAction = _scheduler.SchedulePeriodic(DigitalComponentBase.MoveTick, () => action());
            return t;
        }

        /// <summary>
        /// The task completes immediately; the handle is disposed but kept in the field.
        /// </summary>
        public override Task Stop()
        {
            _scheduledAction?.Dispose();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Holds a reference to the outer controller and sends all movement calls back to it. Both
        /// the Zoom and PanTilt properties return the same instance, so stopping through either one
        /// stops any repeating move.
        /// </summary>
        private class PTZComponent : IZoomComponent, IPanTiltComponent
        {
            private readonly MonitorWallPtzControllerBase _outer;

            /// <summary>
            /// The empty accessors drop every subscription, so handlers attached to CommandExecuted
            /// are never called.
            /// </summary>
            public event EventHandler CommandExecuted
            {
                add { }
                remove { }
            }

            public System.Collections.Generic.IList<PtzErrorCondition> ErrorConditions { get; protected set; }

            public PTZComponent(MonitorWallPtzControllerBase outer)
            {
                _outer = outer;
            }

            /// <summary>
            /// Zoom updates are reported as off, and setting the property has no effect.
            /// </summary>
            public bool ZoomUpdatesEnabled
            {
                get { return false; }
                set { }
            }

            public int CurrentZoomPercentage { get; set; }

            /// <summary>
            /// Zoom feedback is always reported as absent, while CameraCanZoom below is always
            /// true.
            /// </summary>
            public bool CameraGivesZoomFeedback
            {
                get { return false; }
                set { }
            }

            public bool CameraCanZoom
            {
                get { return true; }
                set { }
            }

            public Task ZoomInContinuous()
            {
                return _outer.Schedule(_outer.ZoomIn);
            }

            public Task ZoomOutContinuous()
            {
                // The inner ZoomOut calls the outer ZoomOut, so this repeats the same move as a
                // direct call to the outer method.
                return _outer.Schedule(ZoomOut);
            }

            public Task ZoomToPercent(int zoomPercent)
            {
                return Task.CompletedTask;
            }

            public Task ZoomIn()
            {
                return _outer.ZoomIn();
            }

            /// <summary>
            /// Timed, point-based and percentage zooms, along with the zoom-to-box calls further
            /// down, finish immediately and do nothing.
            /// </summary>
            public Task ZoomIn(TimeSpan duration)
            {
                return Task.CompletedTask;
            }

            public Task ZoomInOnPoint(System.Windows.Point point, TimeSpan duration)
            {
                return Task.CompletedTask;
            }

            public Task ZoomOut()
            {
                return _outer.ZoomOut();
            }

            public Task ZoomOut(TimeSpan duration)
            {
                return Task.CompletedTask;
            }

            public Task ZoomOutOnPoint(System.Windows.Point point, TimeSpan duration)
            {
                return Task.CompletedTask;
            }

            public Task Stop()
            {
                return _outer.Stop();
            }

            public void StopCurrentZoomUpdate()
            {
                // The task from Stop is dropped; it is already complete.
                _outer.Stop();
            }

            public void ScheduleZoomUpdate()
            {
            }

            public void Initialize(Interfaces.Ptz.IPtzAdapter ptzAdapter)
            {
            }

            /// <summary>
            /// Auto-property with no effect on movement here.
            /// </summary>
            public DataTypes.Video.VideoRotation Rotation { get; set; }

            public bool IsZoomToBoxAvailable
            {
                get { return false; }
            }

            /// <summary>
            /// Each pan or tilt here repeats every MoveTick until Stop is called or another
            /// continuous move replaces it.
            /// </summary>
            public Task PanLeft()
            {
                return _outer.Schedule(_outer.PanLeft);
            }

            public Task PanRight()
            {
                return _outer.Schedule(_outer.PanRight);
            }

            public Task TiltUp()
            {
                return _outer.Schedule(_outer.TiltUp);
            }

            public Task TiltDown()
            {
                return _outer.Schedule(_outer.TiltDown);
            }

            public Task ZoomToBox(Interfaces.Ptz.ZoomToBoxData zoomData, int videoRotation)
            {
                return Task.CompletedTask;
            }
        }
    }
}
