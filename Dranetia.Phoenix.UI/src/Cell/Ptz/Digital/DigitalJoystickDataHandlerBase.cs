/*
 * Turns joystick axes into digital moves: x pans, y tilts and z zooms. When x, y and z are all
 * zero the handler stops. z is converted to a camera value over -1000..1000 to -2..2, and a
 * non-zero result zooms one step. Past ±500 the handler refreshes the crop bounds and returns
 * without panning. Otherwise the center moves by half of STEP per axis, tripled past ±500, and
 * subclasses supply the hooks for center, crop update, stop and zoom.
 */
using System;
using System.Threading.Tasks;
using System.Windows;

using Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Digital
{

    public abstract class DigitalJoystickDataHandlerBase {

        /// <summary>
        /// Pan step in the normalized frame coordinates used for the crop center; this handler
        /// moves by half of it and the monitor-wall pan overrides move by all of it.
        /// </summary>
        public const double STEP = 0.03;

        public virtual Task HandleJoystickData(int x, int y, int z, int u)
        {
            // u plays no part, so input with only u set also stops.
            if (x == 0 && y == 0 && z == 0) {
                this.Stop();
                return Task.CompletedTask;
            }

            const double joystickThresholdMinimum = -500;
            const double joystickThresholdMaximum = 500;

            // Zoom happens only when the converted camera value is non-zero; a z that converts to
            // 0 leaves the zoom as it is and goes on to panning.
            if (z < 0 && (JoystickDataBase.ConvertJoystickValueToCameraValue(z, -1000, 1000, -2, 2) != 0)) {
                this.ZoomOut();
                // A fast zoom takes one zoom step, refreshes the bounds and ends the call, so any
                // x or y in the same event is ignored.
                if (z < joystickThresholdMinimum) { // zoom out fast
                    this.UpdateCropBounds();
                    return Task.CompletedTask;
                }
            }
            else if (z > 0 && (JoystickDataBase.ConvertJoystickValueToCameraValue(z, -1000, 1000, -2, 2) != 0)) {
                this.ZoomIn();
                if (z > joystickThresholdMaximum) { // zoom in fast
                    this.UpdateCropBounds();
                    return Task.CompletedTask;
                }
            }

            // Reached after a slow zoom step or with no zoom, so a slow zoom and a pan can both
            // come from one event.
            Point center = this.GetCenter();
            int xMultiplier = 1, yMultiplier = 1;

            // Example: x = 700 gives a multiplier of 3 and a move of 0.03 × 0.5 × 3 = 0.045; x =
            // 200 moves 0.015.
            if (Math.Abs(x) > joystickThresholdMaximum) {
                xMultiplier = 3;
            }

            if (Math.Abs(y) > joystickThresholdMaximum) {
                yMultiplier = 3;
            }

            if (x < 0) {
                center.X -= STEP * 0.5 * xMultiplier; // pan left
            }
            else if (x > 0) {
                center.X += STEP * 0.5 * xMultiplier;// pan right
            }

            if (y < 0) {
                center.Y += STEP * 0.5 * yMultiplier; // tilt up
            }
            else if (y > 0) {
                center.Y -= STEP * 0.5 * yMultiplier; // tilt down
            }

            // Runs even when x and y are both 0, which applies the unchanged center at the zoom
            // level just set.
            return this.UpdateCropBounds(center);
        }

        internal abstract Point GetCenter();
        internal abstract Task UpdateCropBounds(Point center);
        internal abstract void Stop();
        internal abstract void ZoomIn();
        internal abstract void ZoomOut();

        /// <summary>
        /// No-op by default; a subclass overrides it where a fast zoom must push the bounds itself.
        /// </summary>
        internal virtual Task UpdateCropBounds() {
            return Task.CompletedTask;
        }

    }

}
