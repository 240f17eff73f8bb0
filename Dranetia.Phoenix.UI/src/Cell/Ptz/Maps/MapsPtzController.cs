/*
 * Lets a map view stand in for a PTZ camera, so joystick input, pan/tilt buttons and zoom commands
 * move and zoom the map. MapsPtzController acts as its own pan/tilt component and builds a
 * MapZoomComponent that shares its dispatcher and map controller. Each pan or zoom is queued
 * through the dispatcher, does nothing there if the map controller is null, and the method returns
 * an already completed task. Durations, target points and continuous variants all reduce to a
 * single zoom step, and features the map lacks either report as unavailable or throw
 * NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Maps;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Maps
{
    public class MapsPtzController : NullPtzController, IPanTiltComponent
    {
        private readonly IDispatcher _dispatcher;
        private readonly IMapController _mapController;

        public override IPanTiltComponent PanTilt => this;

        public override IZoomComponent Zoom { get; }

        /// <summary>
        /// A map is not rotated: the getter reports Rotate0 and setting a rotation throws.
        /// </summary>
        public VideoRotation Rotation
        {
            get => VideoRotation.Rotate0;
            set => throw new NotSupportedException();
        }

        public IList<PtzErrorCondition> ErrorConditions => null;

        /// <summary>
        /// Handlers are discarded on subscribe, so listeners are never called.
        /// </summary>
        public event EventHandler CommandExecuted
        {
            add { }
            remove { }
        }

        public MapsPtzController(IDispatcher dispatcher, IMapController mapController)
        {
            _dispatcher = dispatcher;
            _mapController = mapController;

            Zoom = new MapZoomComponent(_dispatcher, _mapController);
        }

        /// <summary>
        /// Turns one joystick sample into at most one zoom step and one pan. The dead zone starts
        /// at 0, so any non-zero axis acts; once z has triggered a zoom it becomes 100, and the
        /// same sample then pans only if x or y exceeds 100 in magnitude. Pan steps use integer
        /// division: x = 30 with no zoom gives 1 + 30 / 5 = 7, and x = 130 alongside a zoom also
        /// gives 1 + 30 / 5 = 7. Exceptions while queuing are logged and swallowed, and the
        /// returned task is always completed.
        /// </summary>
        public override Task HandleJoystickData(int x, int y, int z, int u)
        {
            int dead = 0;
            try
            {
                if (z > dead || z < -dead)
                {
                    _dispatcher.Dispatch(() => { _mapController?.Zoom(z > 0); });
                    dead = 100;
                }
                if (x > dead || x < -dead || y > dead || y < -dead)
                {
                    double deltaX = 0;
                    double deltaY = 0;
                    if (x > dead || x < -dead)
                        deltaX = Math.Sign(x) * (1 + (Math.Abs(x) - dead) / 5);
                    if (y > dead || y < -dead)
                        deltaY = Math.Sign(y) * (1 + (Math.Abs(y) - dead) / 5);
                    // X is negated, so a positive joystick x pans with the same sign as PanRight's
                    // -10. Y keeps its sign, matching TiltUp's +10.
                    _dispatcher.Dispatch(() => { _mapController?.Pan(new Point(0, 0), new Point(-deltaX, deltaY)); });
                }
            }
            catch (Exception e)
            {
                Log.Error("Error sending joystick data to map", e);
            }
            return Task.FromResult(true);
        }

        public Task PanLeft()
        {
            _dispatcher.Dispatch(() => { _mapController?.Pan(new Point(0, 0), new Point(10, 0)); });
            return Task.CompletedTask;
        }

        public Task PanRight()
        {
            _dispatcher.Dispatch(() => { _mapController?.Pan(new Point(0, 0), new Point(-10, 0)); });
            return Task.CompletedTask;
        }

        public Task TiltUp()
        {
            _dispatcher.Dispatch(() => { _mapController?.Pan(new Point(0, 0), new Point(0, 10)); });
            return Task.CompletedTask;
        }

        public Task TiltDown()
        {
            _dispatcher.Dispatch(() => { _mapController?.Pan(new Point(0, 0), new Point(0, -10)); });
            return Task.CompletedTask;
        }
    }
    
    internal class MapZoomComponent : IZoomComponent
    {
        private readonly IDispatcher _dispatcher;
        private readonly IMapController _mapController;

        public MapZoomComponent(IDispatcher dispatcher, IMapController mapController)
        {
            _dispatcher = dispatcher;
            _mapController = mapController;
        }

        /// <summary>
        /// The map gives no zoom feedback: these properties return fixed values, and their setters
        /// drop any assignment.
        /// </summary>
        public bool ZoomUpdatesEnabled { get => true; set { } }
        public int CurrentZoomPercentage { get => 0; set { } }
        public bool CameraGivesZoomFeedback { get => false; set { } }
        public bool CameraCanZoom { get => true; set { } }
        public bool IsZoomToBoxAvailable => false;

        public IList<PtzErrorCondition> ErrorConditions => new List<PtzErrorCondition>();

        public event EventHandler CommandExecuted
        {
            add { }
            remove { }
        }

        public void Initialize(Interfaces.Ptz.IPtzAdapter ptzAdapter)
        {
        }

        public void ScheduleZoomUpdate()
        {
        }

        public Task Stop()
        {
            return Task.CompletedTask;
        }

        public void StopCurrentZoomUpdate()
        {
        }

        public Task ZoomIn()
        {
            _dispatcher.Dispatch(() => { _mapController?.Zoom(true); });

            return Task.CompletedTask;
        }

        /// <summary>
        /// The duration is ignored, so this is one step, the same as ZoomIn(). The continuous and
        /// on-point variants below drop their arguments in the same way.
        /// </summary>
        public Task ZoomIn(TimeSpan duration)
        {
            return ZoomIn();
        }

        public Task ZoomInContinuous()
        {
            return ZoomIn();
        }

        public Task ZoomInOnPoint(Point point, TimeSpan duration)
        {
            return ZoomIn();
        }

        public Task ZoomOut()
        {
            _dispatcher.Dispatch(() => { _mapController?.Zoom(false); });

            return Task.CompletedTask;
        }

        public Task ZoomOut(TimeSpan duration)
        {
            return ZoomOut();
        }

        public Task ZoomOutContinuous()
        {
            return ZoomOut();
        }

        public Task ZoomOutOnPoint(Point point, TimeSpan duration)
        {
            return ZoomOut();
        }

        /// <summary>
        /// Unsupported, consistent with IsZoomToBoxAvailable returning false. ZoomToPercent also
        /// throws because no zoom percentage is tracked.
        /// </summary>
        public Task ZoomToBox(Interfaces.Ptz.ZoomToBoxData zoomData, int videoRotation)
        {
            throw new NotSupportedException();
        }

        public Task ZoomToPercent(int zoomPercent)
        {
            throw new NotSupportedException();
        }
    }
}
