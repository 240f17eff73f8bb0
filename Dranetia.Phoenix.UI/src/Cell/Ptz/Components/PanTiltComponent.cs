/*
 * Turns pan and tilt requests into velocity commands for a PTZ adapter, adjusting for how the
 * video is rotated on screen. Each public direction method passes four candidate moves to
 * ExecutePanTiltCommand, which picks one by Rotation. For example, PanLeft at Rotate90 runs
 * TiltDownCore. Each core move fetches the cached adapter, reads the matching VX or VY limit,
 * scales it to 75 percent and sends it as the only velocity component. Every call goes through the
 * base class wrapper, so an exception reaches the caller only when an error condition rethrows it.
 */
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.Interfaces.Ptz;

namespace Dranetia.Phoenix.UI.Cell.Ptz.Components
{
    public class PanTiltComponent : PtzComponentBase, IPanTiltComponent
    {
        /// <summary>
        /// Fraction of the adapter's limit used as the commanded speed; GetVelocityPercent
        /// multiplies the raw limit by it.
        /// </summary>
        public const double PTZ_VELOCITY = 0.75;

        public PanTiltComponent(IPtzAdapterProvider ptzAdapterProvider, Guid cellId) : base(ptzAdapterProvider, cellId) { }

        /// <summary>
        /// Selects which core move each direction method runs. Any value other than the four
        /// handled rotations makes every direction method throw ArgumentOutOfRangeException.
        /// </summary>
        public VideoRotation Rotation { get; set; }

        /// <summary>
        /// Arguments are in the order default, 90, 180, 270 degrees. As the picture turns, PanLeft
        /// becomes tilt down, then pan right, then tilt up.
        /// </summary>
        public virtual Task PanLeft()
        {
            return ExecutePanTiltCommand(PanLeftCore, TiltDownCore, PanRightCore, TiltUpCore);
        }

        public virtual Task PanRight()
        {
            return ExecutePanTiltCommand(PanRightCore, TiltUpCore, PanLeftCore, TiltDownCore);
        }

        public virtual Task TiltUp()
        {
            return ExecutePanTiltCommand(TiltUpCore, PanLeftCore, TiltDownCore, PanRightCore);
        }

        public virtual Task TiltDown()
        {
            return ExecutePanTiltCommand(TiltDownCore, PanRightCore, TiltUpCore, PanLeftCore);
        }

        /// <summary>
        /// Uses the overload that falls back to ErrorConditions, so exceptions are handled the same
        /// way as in the core moves.
        /// </summary>
        public Task Stop()
        {
            return PerformPtzActionAndRespondToException(async () =>
            {
                var ptz = await PtzAdapterProvider.GetPtzAdapterFromCache();
                await ptz.PTZ(0, 0);
            });
        }

        private Task PanLeftCore()
        {
            return PerformPtzActionAndRespondToException(async () =>
            {
                var ptz = await PtzAdapterProvider.GetPtzAdapterFromCache();
                if (ptz != null)
                {
                    // The nullable read only decides whether to move. When it yields null nothing
                    // is sent; otherwise the limit is read again as int and scaled.
                    var ptzLimitsPanDown = ptz.Limits.VX.Min<int?>();
                    if (ptzLimitsPanDown != null)
                    {
                        var panDownLimit = GetVelocityPercent(ptz.Limits.VX.Min<int>());
                        await ptz.PTZ(vx: panDownLimit);
                    }
                }
            }, ErrorConditions);
        }


        private Task PanRightCore()
        {
            return PerformPtzActionAndRespondToException(async () =>
            {
                var ptz = await PtzAdapterProvider.GetPtzAdapterFromCache();
                if (ptz != null)
                {
                    var ptzLimitsPanRight = ptz.Limits.VX.Max<int?>();
                    if (ptzLimitsPanRight != null)
                    {
                        var panRightLimit = GetVelocityPercent(ptz.Limits.VX.Max<int>());
                        await ptz.PTZ(vx: panRightLimit);
                        Log.Debug("Keyboard data SENT.");
                    }
                }
            }, ErrorConditions);
        }

        private Task TiltUpCore()
        {
            return PerformPtzActionAndRespondToException(async () =>
            {
                var ptz = await PtzAdapterProvider.GetPtzAdapterFromCache();
                if (ptz != null)
                {
                    // Tilt up uses the VY maximum and tilt down the VY minimum, just as pan right
                    // and pan left use the VX maximum and minimum.
                    var ptzLimitsTiltUp = ptz.Limits.VY.Max<int?>();
                    if (ptzLimitsTiltUp != null)
                    {
                        var tiltUpLimit = GetVelocityPercent(ptz.Limits.VY.Max<int>());
                        await ptz.PTZ(vy: tiltUpLimit);
                    }
                }
            }, ErrorConditions);
        }

        private Task TiltDownCore()
        {
            return PerformPtzActionAndRespondToException(async () =>
            {
                var ptz = await PtzAdapterProvider.GetPtzAdapterFromCache();
                if (ptz != null)
                {
                    var ptzLimitsTiltDown = ptz.Limits.VY.Min<int?>();
                    if (ptzLimitsTiltDown != null)
                    {
                        var tiltDownLimit = GetVelocityPercent(ptz.Limits.VY.Min<int>());
                        await ptz.PTZ(vy: tiltDownLimit);
                    }
                }
            }, ErrorConditions);
        }

        /// <summary>
        /// Scales a raw limit by PTZ_VELOCITY and keeps its sign. Convert.ToInt32 rounds halves to
        /// even: a limit of 100 gives 75, -100 gives -75, 10 gives 7.5 rounded to 8, and 6 gives
        /// 4.5 rounded to 4.
        /// </summary>
        private int GetVelocityPercent(int limit)
        {
            return Convert.ToInt32(limit * PTZ_VELOCITY);
        }

        /// <summary>
        /// Only the selected delegate is invoked, and its Task is returned as is; the other three
        /// are never called.
        /// </summary>
        private Task ExecutePanTiltCommand(Func<Task> defaultCommand, Func<Task> rotate90Command, Func<Task> rotate180Command, Func<Task> rotate270Command)
        {
            switch (Rotation)
            {
                case VideoRotation.Rotate0:
                    return defaultCommand();
                case VideoRotation.Rotate90:
                    return rotate90Command();
                case VideoRotation.Rotate180:
                    return rotate180Command();
                case VideoRotation.Rotate270:
                    return rotate270Command();
                default:
                    throw new ArgumentOutOfRangeException();
            }
        }
    }
}
