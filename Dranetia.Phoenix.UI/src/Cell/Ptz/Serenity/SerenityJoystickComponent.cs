/*
 * Turns joystick axes into pan, tilt and zoom velocity commands for the cell's adapter. Axes are
 * rotated to match the video, then a velocity built from the adapter's limits is adjusted against
 * the last one sent. Nothing is sent when the result is empty.
 */
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;
using Dranetia.Phoenix.UI.Cell.Ptz.Components;
using System;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Serenity
{
    public class SerenityJoystickComponent : PtzComponentBase, IJoystickComponent
    {
        public VideoRotation Rotation { get; set; }

        private PtzVelocity _lastSentVelocity;
        private readonly TimeSpan _thresholdToSend = TimeSpan.FromSeconds(5);

        public SerenityJoystickComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId) : base(ptzAdapterProvider, cellId)
        {
        }

        public virtual Task HandleJoystickData(int x, int y, int z, int u)
        {
            return PerformPtzActionAndRespondToException(async () =>
            {
                // A Rotation left at its default value leaves x and y unchanged.
                if (Rotation != default)
                {
                    (x, y) = ApplyRotation(x, y);
                }

                var ptzAdapter = await PtzAdapterProvider.GetPtzAdapterDirect();

                // With no adapter available, the input is dropped without error.
                if (ptzAdapter == null)
                {
                    return;
                }

                var velocityToSend = new PtzVelocity(ptzAdapter.Limits, x, y, z);
                // This branch also runs on the first call, when nothing has been sent yet and the
                // previous velocity passed in is null.
                if (!IsLastSentTimeGreaterThanThreshold())
                {
                    // If the last velocity was sent within 5 seconds, we must make sure it differs from the last,
                    // otherwise the camera will throttle it.
                    velocityToSend.UpdateVelocityFromPrevious(_lastSentVelocity);
                }

                if (velocityToSend.IsEmpty)
                {
                    return;
                }

                await ptzAdapter.PTZ(velocityToSend.VelocityX, velocityToSend.VelocityY, velocityToSend.VelocityZ);
                // This is recorded only after PTZ completes, so a failed send keeps the older
                // velocity for the next comparison.
                _lastSentVelocity = velocityToSend;
            });
        }

        private bool IsLastSentTimeGreaterThanThreshold()
        {
            // This is true only when something was sent more than 5 seconds ago, measured by
            // wall-clock time.
            return _lastSentVelocity != null && DateTime.Now - _lastSentVelocity.SentTime > _thresholdToSend;
        }

        /// <summary>
        /// Maps joystick x and y into the rotated frame; for Rotate90, input (10, 0) becomes (0,
        /// 10). An unrecognised rotation throws.
        /// </summary>
        private Tuple<int, int> ApplyRotation(int x, int y)
        {
            switch (Rotation)
            {
                case VideoRotation.Rotate0:
                    return new Tuple<int, int>(x, y);
                case VideoRotation.Rotate90:
                    return new Tuple<int, int>(-y, x);
                case VideoRotation.Rotate180:
                    return new Tuple<int, int>(-x, -y);
                case VideoRotation.Rotate270:
                    return new Tuple<int, int>(y, -x);
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
