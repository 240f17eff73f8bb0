/*
 * Drives PTZ for an immersive camera shown in a monitor-wall cell by turning each pan, tilt or
 * zoom request into a short joystick pulse. A pulse sends the requested x/y/z speeds, waits one
 * send interval, then sends zeros, so each call moves the view by a bounded step. The continuous
 * moves from the base class call these pulse methods again on every tick. Each change goes to the
 * local monitor service when the monitor is local, and otherwise to the remote monitor service,
 * with the cell index converted to one-based in both cases.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using Dranetia.Phoenix.UI.Cell.Ptz.Digital;
using Dranetia.Phoenix.UI.Cell.Ptz.MonitorWall;
using Dranetia.Phoenix.UI.Monitors;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Immersive
{
    public class MonitorWallImmersivePtzController : MonitorWallPtzControllerBase
    {
        /// <summary>
        /// Shared speed for the pan and tilt axes; it rounds to exactly 750.
        /// </summary>
        private static readonly int CONTINUOUS_PAN_TILT_VELOCITY =
            (int)Math.Round(750d);

        public MonitorWallImmersivePtzController(MonitorCellModel monitorCell, MonitorWallTabEnvironment tabEnvironment) : base(monitorCell, tabEnvironment)
        {
        }

        /// <summary>
        /// Only x, y and z are used: x pans (positive is right), y tilts (positive is up) and z
        /// zooms (positive is in), while u is ignored. Input that fails the digital controller's
        /// validity check sends nothing at all.
        /// </summary>
        public override async Task HandleJoystickData(int x, int y, int z, int u)
        {
            if (MonitorWallDigitalPtzController.ValidJoystickData(x, y, z))
            {
                await PushPtzChangesToBackEnd(x, y, z);
                await Task.Delay(ImmersiveJoystickComponent.MAX_SEND_FREQUENCY.Milliseconds);
                // Sending zeros stops the motion, so no axis is left moving between pulses.
                await PushPtzChangesToBackEnd(0, 0, 0);
            }
        }

        protected override Task ZoomIn()
        {
            return HandleJoystickData(0, 0, ImmersiveZoomComponent.CONTINUOUS_ZOOM_VELOCITY, 0);
        }

        protected override Task ZoomOut()
        {
            return HandleJoystickData(0, 0, -ImmersiveZoomComponent.CONTINUOUS_ZOOM_VELOCITY, 0);
        }

        protected override Task PanLeft()
        {
            return HandleJoystickData(-CONTINUOUS_PAN_TILT_VELOCITY, 0, 0, 0);
        }

        protected override Task PanRight()
        {
            return HandleJoystickData(CONTINUOUS_PAN_TILT_VELOCITY, 0, 0, 0);
        }

        protected override Task TiltUp()
        {
            return HandleJoystickData(0, CONTINUOUS_PAN_TILT_VELOCITY, 0, 0);
        }

        protected override Task TiltDown()
        {
            return HandleJoystickData(0, -CONTINUOUS_PAN_TILT_VELOCITY, 0, 0);
        }


        /// <summary>
        /// Nulls rather than zeros are sent for all three axes, which passes null values down to
        /// both back-end paths.
        /// </summary>
        public override Task Reset()
        {
            return PushPtzChangesToBackEnd(null, null, null);
        }

        public override void OnDeactivate()
        {
            Reset();
        }

        private async Task PushPtzChangesToBackEnd(int? x, int? y, int? z)
        {
            // Number is nullable and is read with .Value, so this needs the monitor to have a
            // number.
            int monitorNumber = _monitorCell.MonitorModel.Number.Value;
            int cellIndex = _monitorCell.Index;

            // The remote service is used only when the local path reports that it did not handle
            // the change.
            if (!await SendToLocalMonitor(monitorNumber, cellIndex, x, y, z))
            {
                await _remoteMonitorService.UpdateCellPtzProperties(monitorNumber, cellIndex + 1, x, y, z, null, null);
            }
        }

        /// <summary>
        /// Returns true once a local monitor has handled the change, and returns false without
        /// sending anything when the monitor is not local. For example, a cell index of 0 is sent
        /// as Index 1, matching the one-based index used on the remote path.
        /// </summary>
        private async Task<bool> SendToLocalMonitor(int monitorNumber, int cellIndex, int? x, int? y, int? z)
        {
            if (_localMonitorService.IsLocalMonitor(monitorNumber))
            {
                var cellModified = new MonitorCellModifiedModel
                {
                    Index = cellIndex + 1,
                    NewX = x,
                    NewY = y,
                    NewZ = z,
                    OriginalX = -1,
                    OriginalY = -1,
                    OriginalZ = -1,
                };

                await _localMonitorService.HandleModifyCellAsync(monitorNumber, cellModified, true);
                return true;
            }

            return false;
        }
    }
}
