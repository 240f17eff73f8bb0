/*
 * Digital pan-tilt-zoom over a video view port: no camera moves, only the view port's zoom level
 * and crop bounds change. Zoom changes go through UpdateZoomLevel, which clamps the level and then
 * updates the crop. Button and keyboard pans shift the crop center by fixed steps, and a
 * left-button drag shifts it by the cursor's movement as a fraction of the view size. Crop and
 * zoom updates swallow or log their exceptions, so the input handlers do not throw from them.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Ptz;
using Dranetia.Phoenix.UI.Tucson.Core;

namespace Dranetia.Phoenix.ExportPlayer.Services.VxdPlayer.Ptz
{
    internal class PtzDigital : PtzBase
    {
        public const double DEFAULT_ZOOM_STEP = 0.15;
        public const double TILT_STEP = 0.03;
        public const double PAN_STEP = 0.03;
        public const double ZOOM_MINIMUM = 1.0; // no zoom
        /// <summary>
        /// Zoom is kept between 1.0 and 4.75; from 1.0 it takes about 25 steps of 0.15 to reach the
        /// maximum.
        /// </summary>
        public const double ZOOM_MAXIMUM = 4.75;

        private bool _moved;
        private Point _prevCursor;
        private readonly System.Threading.SemaphoreSlim _moveSemaphore = new System.Threading.SemaphoreSlim(1);
        private readonly IViewPort _viewPort;

        public PtzDigital(IHaveTucsonController haveTucsonController, IViewPort viewPort) : base(haveTucsonController)
        {
            _viewPort = viewPort;
        }

        /// <summary>
        /// Example: 4.7 + 0.15 = 4.85 is clamped to 4.75, and 0.9 is raised to 1.0.
        /// </summary>
        public static double AdjustZoomLevel(double level)
        {
            var newLevel = level;

            if (newLevel < ZOOM_MINIMUM)
            {
                newLevel = ZOOM_MINIMUM;
            }
            else if (newLevel > ZOOM_MAXIMUM)
            {
                newLevel = ZOOM_MAXIMUM;
            }

            return newLevel;
        }

        public override void PanRight()
        {
            PanTilt(pan: PAN_STEP);
        }

        public override void PanLeft()
        {
            PanTilt(pan: -PAN_STEP);
        }

        public override void TiltUp()
        {
            // Tilting up subtracts from Y, since screen Y grows downward.
            PanTilt(tilt: -TILT_STEP);
        }

        public override void TiltDown()
        {
            PanTilt(tilt: TILT_STEP);
        }

        public override void ZoomIn(bool continuous = true)
        {
            // The continuous flag has no effect here; each call is one fixed step.
            UpdateZoomLevel(_viewPort.ZoomLevel + DEFAULT_ZOOM_STEP);
        }

        public override void ZoomOut(bool continuous = true)
        {
            UpdateZoomLevel(_viewPort.ZoomLevel - DEFAULT_ZOOM_STEP);
        }

        public override void Stop()
        {
        }

        /// <summary>
        /// Works only when the view port is a ZoomMapViewModel; with any other view port, button
        /// and keyboard pans do nothing.
        /// </summary>
        private void PanTilt(double pan = 0, double tilt = 0)
        {
            try
            {
                if (_viewPort is ZoomMapViewModel zoomMap)
                {
                    var center = zoomMap.CropBounds.GetCenter();
                    zoomMap.UpdateCropBounds(new Point(center.X + pan, center.Y + tilt));
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void UpdateCropBounds()
        {
            try
            {
                if (_viewPort is ZoomMapViewModel zoomMap)
                {
                    // Passes the unchanged center back so the crop bounds are updated after the
                    // zoom level changes.
                    zoomMap.UpdateCropBounds(zoomMap.CropBounds.GetCenter());
                }
            }
            catch (System.Exception)
            {
            }
        }

        private void UpdateZoomLevel(double level)
        {
            try
            {
                var appliedLevel = AdjustZoomLevel(level);
                // A clamped level equal to the current one, such as zooming in again at 4.75,
                // skips both the assignment and the crop update.
                if (_viewPort != null && _viewPort.ZoomLevel != appliedLevel)
                {
                    _viewPort.ZoomLevel = appliedLevel;
                    UpdateCropBounds();
                }
            }
            catch (System.Exception)
            {
            }
        }

        public override void OnMouseWheel(Size size, MouseWheelEventArgs e)
        {
            if (_viewPort != null)
            {
                // Only the sign of Delta counts, so any notch, large or small, is one 0.15 step.
                if (e.Delta > 0)
                {
                    UpdateZoomLevel(_viewPort.ZoomLevel + DEFAULT_ZOOM_STEP);
                }
                else if (e.Delta < 0)
                {
                    UpdateZoomLevel(_viewPort.ZoomLevel - DEFAULT_ZOOM_STEP);
                }
            }
        }

        public override void OnMouseLeftButtonDown(Size size, MouseButtonEventArgs e)
        {
            // Start point of a drag, in the coordinates of the element under the mouse.
            _prevCursor = e.MouseDevice.GetPosition(e.MouseDevice.Target);
        }

        public override void OnMouseLeftButtonUp(Size size, MouseButtonEventArgs e)
        {
            if (!_moved)
            {
                var currentCursor = e.MouseDevice.GetPosition(e.MouseDevice.Target);
            }

            // Resetting here means each drag starts from the point recorded at the next button
            // press.
            _moved = false;
            _prevCursor = default;
        }

        public override async void OnMouseMove(Size size, MouseEventArgs e)
        {
            // A zero width or height would divide by zero below, so such sizes are ignored.
            if (_viewPort != null && size.Width != 0 && size.Height != 0 && e.LeftButton == MouseButtonState.Pressed)
            {
                // WaitAsync(0) never waits: a move that arrives while the previous one still holds
                // the semaphore is dropped. Since _prevCursor advances only on handled moves, the
                // skipped distance is folded into the next one.
                if (await _moveSemaphore.WaitAsync(0).ConfigureAwait(true))
                {                         // Mouse down, figure out how much we moved.
                    _moved = true;
                    var currentCursor = e.MouseDevice.GetPosition(e.MouseDevice.Target);
                    var lastX = _prevCursor.X / size.Width;
                    var lastY = _prevCursor.Y / size.Height;
                    var currentX = currentCursor.X / size.Width;
                    var currentY = currentCursor.Y / size.Height;

                    // NOTE: We're basically doing (Crop + (last-now)).
                    // .. only we're moving to Center + (last-now) instead.
                    var cropCenter = _viewPort.CropBounds.GetCenter();
                    // Example: with a view 800 wide, a previous X of 400 and a current X of 440
                    // give lastX 0.5 and currentX 0.55, so the center moves 0.05 left and the
                    // image follows the cursor to the right.
                    var target = new Point(cropCenter.X - (currentX - lastX), cropCenter.Y - (currentY - lastY));

                    // if the UI thread is slow, the UpdateCropBounds may not be able to be processed in time
                    try
                    {
                        _viewPort.UpdateCropBounds(target);
                    }
                    catch (Exception ex)
                    {
                        Log.DebugException(ex);
                    }

                    _prevCursor = currentCursor;
                    _moveSemaphore.Release();
                }
            }
        }
    }
}
