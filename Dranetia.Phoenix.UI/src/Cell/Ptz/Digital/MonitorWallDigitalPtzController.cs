/*
 * Applies digital pan, tilt and zoom to a monitor-wall cell by writing crop state into the
 * MonitorCellModel rather than a local viewport. X, Y and Z are stored as values × 100000 in
 * nullable ints, and crop width and height are stored as doubles. After each change the cell is
 * sent to the local monitor service when the monitor is local, and always to the remote monitor
 * service. Values already pushed are remembered so unchanged positions are not sent again.
 * Joystick events go through a nested handler that reuses DigitalJoystickDataHandlerBase after
 * reloading the zoom level from the cell's Z. Zoom moves by 0.15 within 1 to 8.5.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.MonitorWall;
using Dranetia.Phoenix.UI.Tab.MonitorWallTab;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Digital {

    public class MonitorWallDigitalPtzController : MonitorWallPtzControllerBase {

        private readonly MonitorWallDigitalJoystickDataHandler _monitorWallDigitalJoystickDataHandler;
        /// <summary>
        /// Current zoom factor in the range 1 to _zoomMaximum; it is overwritten from the cell's Z
        /// at the start of every joystick event.
        /// </summary>
        private double _zoomLevel = 1;
        /// <summary>
        /// Last values pushed successfully; they start null, and because null equals null in
        /// nullable comparisons, a cell whose values are still all null is never pushed.
        /// </summary>
        private int? _previousX;
        private int? _previousY;
        private double? _previousCropWidth;
        private double? _previousCropHeight;
        private readonly double _zoomMaximum = 8.5;

        public MonitorWallDigitalPtzController(MonitorCellModel monitorCell, MonitorWallTabEnvironment tabEnvironment)
            : base(monitorCell, tabEnvironment) {
            _monitorWallDigitalJoystickDataHandler = new MonitorWallDigitalJoystickDataHandler(this);
        }

        public override Task HandleJoystickData(int x, int y, int z, int u) {
            // Events with x, y and z all zero are dropped here, so the handler's stop branch is
            // not reached through this method.
            return ValidJoystickData(x, y, z) ? _monitorWallDigitalJoystickDataHandler.HandleJoystickData(x, y, z, u) : Task.CompletedTask;
        }

        public override Task Reset() {
            // Writes zero for X, Y, Z and both crop sizes, then pushes, which counts as a change
            // when the previous values differ.
            this.UpdateMonitorCellCropProperties(0, 0, 0, 0, 0);
            return this.PushPtzChangesToBackEnd();
        }

        public override void OnDeactivate() {
            // The returned reset task is not awaited.
            this.Reset();
        }

        /// <summary>
        /// Center of the rectangle built from the cell fields; when any field is missing this is
        /// the center of DigitalPtzUtils.EmptyRect.
        /// </summary>
        private Point GetCenter() {
            return this.CreateCropBounds().GetCenter();
        }

        protected override Task ZoomIn() {
            this.ZoomInOnce();
            return this.UpdateCropBoundsAsync();
        }

        private void ZoomInOnce() {
            // Clamped so repeated zoom-in holds at 8.5 instead of growing further.
            this._zoomLevel += 0.15;
            if (this._zoomLevel > this._zoomMaximum) {
                this._zoomLevel = this._zoomMaximum;
            }
        }

        protected override Task ZoomOut() {
            this.ZoomOutOnce();
            return this.UpdateCropBoundsAsync();
        }

        private void ZoomOutOnce() {
            this._zoomLevel -= 0.15;
            if (this._zoomLevel < 1) {
                this._zoomLevel = 1;
            }
        }

        protected override Task PanLeft() {
            Point center = this.GetCenter();
            // These overrides move by a full STEP (0.03), twice the handler's unboosted pan;
            // TiltUp decreases Y and TiltDown increases it.
            center.X -= DigitalJoystickDataHandlerBase.STEP;
            return this.UpdateCropBoundsAsync(center);
        }

        protected override Task PanRight() {
            Point center = this.GetCenter();
            center.X += DigitalJoystickDataHandlerBase.STEP;
            return this.UpdateCropBoundsAsync(center);
        }

        protected override Task TiltUp() {
            Point center = this.GetCenter();
            center.Y -= DigitalJoystickDataHandlerBase.STEP;
            return this.UpdateCropBoundsAsync(center);
        }

        protected override Task TiltDown() {
            Point center = this.GetCenter();
            center.Y += DigitalJoystickDataHandlerBase.STEP;
            return this.UpdateCropBoundsAsync(center);
        }

        private void SetZoomLevel() {
            if (_monitorCell.Z.HasValue) {
                // Z holds the zoom × 100000, so 250000 gives 2.5; anything below 100000 gives 1.
                _zoomLevel = Math.Max(1, _monitorCell.Z.Value / 100000d);
            }
            else {
                _zoomLevel = 1;
            }
        }

        private Task UpdateCropBoundsAsync() {
            Point center = this.GetCenter();
            // Same unset-center rule as the base component: a 0 coordinate means the middle of the
            // frame.
            if (center.X == 0 || center.Y == 0) {
                center.X = .5;
                center.Y = .5;
            }
            return this.UpdateCropBoundsAsync(center);
        }

        private Task UpdateCropBoundsAsync(Point center) {
            // Corners are computed from the center and the current zoom and written to the cell
            // before the push, so the push compares against the new values.
            DigitalPtzUtils.ComputeCropBoundPoints(center, _zoomLevel, out double cropX1, out double cropY1, out double cropX2, out double cropY2);
            this.UpdateMonitorCellCropProperties(cropX2, cropY2, _zoomLevel, cropY1, cropX1);
            return this.PushPtzChangesToBackEnd();
        }

        private async Task PushPtzChangesToBackEnd() {
            try {
                // Only X, Y and the crop sizes are compared, so a change in Z alone is not pushed.
                if (_monitorCell.X != _previousX || _monitorCell.Y != _previousY || _monitorCell.CropWidth != _previousCropWidth ||
                    _monitorCell.CropHeight != _previousCropHeight) {
                    // A missing monitor number throws here; the exception is caught and logged
                    // below.
                    var monitorNumber = _monitorCell.MonitorModel.Number.Value;
                    var cellIndex = _monitorCell.Index;

                            // The local monitor is updated first and then the remote service,
                            // which takes a 1-based cell index; the previous values are recorded
                            // only after both succeed, so a failed push is retried on the next
                            // change.
                            await this.SendToLocalMonitor(monitorNumber, cellIndex);
                            await this._remoteMonitorService.UpdateCellPtzProperties(monitorNumber, cellIndex + 1, this._monitorCell.X, this._monitorCell.Y,
                                this._monitorCell.Z, this._monitorCell.CropWidth, this._monitorCell.CropHeight);

                            _previousX = _monitorCell.X;
                            _previousY = _monitorCell.Y;
                            _previousCropWidth = _monitorCell.CropWidth;
                            _previousCropHeight = _monitorCell.CropHeight;
                }
            }
            catch (Exception ex) {
                // Failures are logged and swallowed, so callers see a completed task.
                Log.WarnException(ex);
            }
        }

        private async Task SendToLocalMonitor(int monitorNumber, int cellIndex) {
            if (this._localMonitorService.IsLocalMonitor(monitorNumber)) {
                var modifyMessage = new MonitorCellModifiedModel() {
                    Index = cellIndex + 1,
                    NewX = this._monitorCell.X,
                    NewY = _monitorCell.Y,
                    NewZ = _monitorCell.Z,
                    NewCropHeight = _monitorCell.CropHeight,
                    NewCropWidth = _monitorCell.CropWidth,
                    OriginalX = -1,
                    OriginalY = -1,
                    OriginalZ = -1,
                    OriginalCropHeight = -1,
                    OriginalCropWidth = -1
                };

                // The final argument true is passed unchanged to the local monitor service.
                await this._localMonitorService.HandleModifyCellAsync(monitorNumber, modifyMessage, true);
            }
        }

        private void UpdateMonitorCellCropProperties(double? x, double? y, double? z, double? cropWidth, double? cropHeight) {
            // Nullable arithmetic keeps null as null; the cast truncates, so 0.123456 becomes
            // 12345.
            this._monitorCell.X = (int?)(x * 100000);
            this._monitorCell.Y = (int?)(y * 100000);
            this._monitorCell.Z = (int?)(z * 100000);
            this._monitorCell.CropHeight = cropHeight;
            this._monitorCell.CropWidth = cropWidth;
        }

        /// <summary>
        /// Reverses the × 100000 scaling and uses X and Y as the rectangle's top-left corner; any
        /// missing field gives the empty rectangle.
        /// </summary>
        private Rect CreateCropBounds() {
            if (!_monitorCell.X.HasValue || !_monitorCell.Y.HasValue || !_monitorCell.CropHeight.HasValue || !_monitorCell.CropWidth.HasValue) {
                return DigitalPtzUtils.EmptyRect;
            }
            var x = _monitorCell.X.Value / 100000d;
            var y = _monitorCell.Y.Value / 100000d;
            return new Rect(new Point(x, y), new Size(_monitorCell.CropWidth.Value, _monitorCell.CropHeight.Value));
        }

        /// <summary>
        /// True when any of x, y or z is non-zero; u is not considered.
        /// </summary>
        public static bool ValidJoystickData(int x, int y, int z) {
            return x != 0 || y != 0 || z != 0;
        }

        private class MonitorWallDigitalJoystickDataHandler : DigitalJoystickDataHandlerBase {

            private readonly MonitorWallDigitalPtzController _monitorWallDigitalPtzController;

            public override Task HandleJoystickData(int x, int y, int z, int u) {
                // Reloading the zoom level from the cell first means zoom set elsewhere, or by
                // Reset, is the starting point for this event.
                this._monitorWallDigitalPtzController.SetZoomLevel();
                return base.HandleJoystickData(x, y, z, u);
            }

            internal MonitorWallDigitalJoystickDataHandler(MonitorWallDigitalPtzController monitorWallDigitalPtzController) {
                _monitorWallDigitalPtzController = monitorWallDigitalPtzController;
            }

            /// <summary>
            /// Overridden so a fast zoom from the base handler pushes the bounds at the new level.
            /// </summary>
            internal override Task UpdateCropBounds() {
                return this._monitorWallDigitalPtzController.UpdateCropBoundsAsync();
            }

            internal override Point GetCenter() {
                return this._monitorWallDigitalPtzController.GetCenter();
            }

            internal override void Stop() {
                this._monitorWallDigitalPtzController.Stop();
            }

            internal override Task UpdateCropBounds(Point center) {
                return this._monitorWallDigitalPtzController.UpdateCropBoundsAsync(center);
            }

            /// <summary>
            /// Only changes the level; the base handler then applies it through UpdateCropBounds()
            /// on a fast zoom or through the pan update otherwise.
            /// </summary>
            internal override void ZoomIn() {
                this._monitorWallDigitalPtzController.ZoomInOnce();
            }

            internal override void ZoomOut() {
                this._monitorWallDigitalPtzController.ZoomOutOnce();
            }
        }

    }

}
