/*
 * Represents one pan, tilt and zoom velocity command, either given directly or mapped from
 * joystick input through the camera's ILimits. The Joystick* properties hold the full mapped
 * values, while the nullable Velocity* properties start equal to them. UpdateVelocityFromPrevious
 * then nulls any axis that does not need re-sending, compared with the last velocity sent.
 * CompareToOther reports the same kind of differences as flags instead. Both use a relative change
 * of more than 5 percent, or a move between zero and non-zero, as the test that an axis changed.
 */
namespace Dranetia.Phoenix.UI.Cell.Ptz
{
    using System;
    using Dranetia.Phoenix.Common.Extensions;
    using Dranetia.Phoenix.Interfaces.Units;
    using Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick;
    using Dranetia.Serenity.Interfaces;
    using Dranetia.Serenity.Transport;

    /// <summary>
    ///     Creates kinematically independent ptz velocity
    /// </summary>
    public class PtzVelocity
    {
        /// <summary>
        /// Percent of relative change between two X values above which X counts as changed; Y uses
        /// the same value.
        /// </summary>
        private const int DeltaXThresholdPercent = 5;

        private const int DeltaYThresholdPercent = 5;

        // Zoom threshold is used for when cameras velocity is extremely low
        // When zooming on extremely low speed we remove the VelocityX and VelocityY
        private const double ZOOM_THRESHOLD = 0.2;

        /// <summary>
        /// Raw joystick inputs, kept for the zoom-threshold test; they stay 0 when the direct
        /// constructor is used.
        /// </summary>
        private readonly int currentX;

        private readonly int currentY;

        private readonly int currentZ;

        #region Instance Variables

        private DateTime _sentTime;

        #endregion

        /// <summary>
        /// Sets the sendable velocities only; the Joystick* values stay 0 and SentTime keeps its
        /// default.
        /// </summary>
        public PtzVelocity(int? velocityX, int? velocityY, int? velocityZ)
        {
            VelocityX = velocityX;
            VelocityY = velocityY;
            VelocityZ = velocityZ;
        }

        /// <summary>
        ///     Constructor: Creates instance of PtzVelocity by transforming joystick velocity(x,y,z)
        /// </summary>
        /// <param name="limits"> Camera Limits</param>
        /// <param name="x"> joystick x value </param>
        /// <param name="y"> joystick y value   </param>
        /// <param name="z"> joystick z value   </param>
        public PtzVelocity(ILimits limits, int x, int y, int z)
        {
            if (limits == null)
            {
                throw new ArgumentNullException(nameof(limits));
            }

            currentX = x;
            currentY = y;
            currentZ = z;
            var min = limits.VZ.Min();
            var max = limits.VZ.Max();
            // Snaps the zoom value to the available zoom values (-1 +1)
            if (min == -1 && max == 1)
            {
                var middle = (min + max) / 2.0;
                if (currentZ != middle)
                {
                    if (currentZ - min < max - currentZ)
                    {
                        currentZ = min;
                    }
                    else
                    {
                        currentZ = max;
                    }
                }

                JoystickVelocityZ = currentZ;
            }
            else
            {
                // For other ranges, the -1000..1000 stick value is mapped onto the camera's own
                // zoom range.
                JoystickVelocityZ = JoystickDataBase.ConvertJoystickValueToCameraValue(
                    joystickValue: currentZ,
                    joystickMinimum: -1000,
                    joystickMaximum: 1000,
                    cameraMinimum: limits.VZ.Min(),
                    cameraMaximum: limits.VZ.Max());
            }

            var velocityX = JoystickDataBase.ConvertJoystickValueToCameraValue(
                joystickValue: currentX,
                joystickMinimum: -1000,
                joystickMaximum: 1000,
                cameraMinimum: limits.VX.Min(),
                cameraMaximum: limits.VX.Max());
            var velocityY = JoystickDataBase.ConvertJoystickValueToCameraValue(
                joystickValue: currentY,
                joystickMinimum: -1000,
                joystickMaximum: 1000,
                cameraMinimum: limits.VY.Min(),
                cameraMaximum: limits.VY.Max());
            // Older Serenity versions get pan and tilt passed through NonLinearCameraCurveHack;
            // version four or later uses the linear value as is.
            if (SerCoreSupportedVersion.IsSerenityVersionFourOrGreater())
            {
                JoystickVelocityX = velocityX;
                JoystickVelocityY = velocityY;
            }
            else
            {
                JoystickVelocityX = NonLinearCameraCurveHack.ApplyHack(
                    linearValue: velocityX,
                    cameraMaximum: limits.VX.Max());
                JoystickVelocityY = NonLinearCameraCurveHack.ApplyHack(
                    linearValue: velocityY,
                    cameraMaximum: limits.VY.Max());
            }


            // Velocity* start as copies; later filtering only clears these, so the Joystick*
            // values remain for comparing with the next command.
            VelocityX = JoystickVelocityX;
            VelocityY = JoystickVelocityY;
            VelocityZ = JoystickVelocityZ;

            SentTime = DateTime.Now;
        }

        #region Velociry update functions

        public int JoystickVelocityX { get; private set; }

        public int JoystickVelocityY { get; private set; }

        public int JoystickVelocityZ { get; private set; }

        public int? VelocityX { get; private set; }

        public int? VelocityY { get; private set; }

        public int? VelocityZ { get; private set; }

        public bool IsEmpty => VelocityX == null && VelocityY == null && VelocityZ == null;

        public DateTime SentTime
        {
            get => _sentTime;
            private set => _sentTime = value;
        }

        public void UpdateVelocityFromPrevious(
            PtzVelocity lastSentVelocity)
        {
            if (lastSentVelocity == null)
            {
                return;
            }

            // A move from motion to zero is kept whole, so the stop command is always sent.
            if (!lastSentVelocity.IsZero() && IsZero())
            {
                return;
            }

            if (lastSentVelocity.JoystickVelocityZ == 0 && JoystickVelocityZ == 0)
            {
                VelocityZ = null;
            }

            // When zoom starts from rest, pan and tilt are dropped if they are zero, or if either
            // raw stick is within ±200, so a slight drift does not move the camera while zooming.
            if (lastSentVelocity.JoystickVelocityZ == 0 && JoystickVelocityZ != 0)
            {
                if (VelocityX == 0 && VelocityY == 0
                    || !(this.IsGreaterThanZoomThreshold(this.currentX) && this.IsGreaterThanZoomThreshold(this.currentY)))
                {
                    VelocityX = null;
                    VelocityY = null;
                }
            }

            // An unchanged zoom value is not re-sent.
            if (VelocityZ != null && lastSentVelocity.JoystickVelocityZ == JoystickVelocityZ)
            {
                VelocityZ = null;
            }

            // X is dropped when its change is within 5 percent and it did not cross between zero
            // and non-zero; Y below follows the same rule.
            if (VelocityX != null && !IsDeltaXGreaterThanRequired(lastSentVelocity)
                                  && ((JoystickVelocityX != 0 && lastSentVelocity.JoystickVelocityX != 0)
                                      || (JoystickVelocityX == 0
                                          && lastSentVelocity.JoystickVelocityX == 0)))
            {
                VelocityX = null;
            }

            if (VelocityY != null && !IsDeltaYGreaterThanRequired(lastSentVelocity)
                                  && ((JoystickVelocityY != 0 && lastSentVelocity.JoystickVelocityY != 0)
                                      || (JoystickVelocityY == 0
                                          && lastSentVelocity.JoystickVelocityY == 0)))
            {
                VelocityY = null;
            }
        }

        /// <summary>
        /// Flags each axis whose value differs enough from the last sent one; a null previous
        /// velocity yields FirstTimeSendingVelocity alone.
        /// </summary>
        public VelocityComparisonResult CompareToOther(PtzVelocity lastSentVelocity)
        {
            var comparisonResult = VelocityComparisonResult.None;

            if (lastSentVelocity == null)
            {
                comparisonResult = VelocityComparisonResult.FirstTimeSendingVelocity;
                return comparisonResult;
            }

            // checking min and max nominal joystick velocity x
            if (IsDeltaXGreaterThanRequired(lastSentVelocity)
                || (JoystickVelocityX == 0 && lastSentVelocity.JoystickVelocityX != 0)
                || (JoystickVelocityX != 0 && lastSentVelocity.JoystickVelocityX == 0))
            {
                comparisonResult = VelocityComparisonResult.XVelocityNeedsUpdated;
            }

            // checking min and max nominal joystick velocity y
            if (IsDeltaYGreaterThanRequired(lastSentVelocity)
                || (JoystickVelocityY == 0 && lastSentVelocity.JoystickVelocityY != 0)
                || (JoystickVelocityY != 0 && lastSentVelocity.JoystickVelocityY == 0))
            {
                comparisonResult |= VelocityComparisonResult.YVelocityNeedsUpdated;
            }

            if (lastSentVelocity.JoystickVelocityZ != JoystickVelocityZ)
            {
                comparisonResult |= VelocityComparisonResult.ZVelocityNeedsUpdated;
            }

            return comparisonResult;
        }

        public override string ToString()
        {
            // The timestamp is the time of formatting, not SentTime.
            return
                $"{DateTime.Now.ToString("MM/dd/yyyy hh:mm:ss.fff tt")} :: velocityX : {VelocityX}   velocityY : {VelocityY}    velocityZ : {VelocityZ}";
        }

        public bool IsZero()
        {
            // An axis counts as zero when it is null or 0, so a fully filtered velocity is zero.
            if (VelocityX.IsNullOrValue(0) && VelocityY.IsNullOrValue(0) && VelocityZ.IsNullOrValue(0))
            {
                return true;
            }

            return false;
        }

        private bool IsDeltaXGreaterThanRequired(PtzVelocity lastSentVelocity)
        {
            // The change is taken relative to the mean, e.g. 100 then 104 gives 4/102*100≈3.9,
            // which is not above 5. Two zeros give NaN, which is false; opposite values such as
            // -10 and 10 give an infinite result, which is true.
            float diff = lastSentVelocity.JoystickVelocityX + JoystickVelocityX;
            var avg = diff / 2f;
            return Math.Abs((JoystickVelocityX - lastSentVelocity.JoystickVelocityX) / avg * 100)
                   > DeltaXThresholdPercent;
        }

        private bool IsDeltaYGreaterThanRequired(PtzVelocity lastSentVelocity)
        {
            float diff = lastSentVelocity.JoystickVelocityY + JoystickVelocityY;
            var avg = diff / 2f;
            return Math.Abs((JoystickVelocityY - lastSentVelocity.JoystickVelocityY) / avg * 100)
                   > DeltaYThresholdPercent;
        }

        public bool IsGreaterThanZoomThreshold(int XorY)
        {
            // Compared against raw joystick units of -1000..1000, so 200 is a fifth of full
            // deflection.
            double ZOOM_THRESHOLD = 200.0;
            if (Math.Abs(XorY) > ZOOM_THRESHOLD)
            {
                return true;
            }

            return false;
        }

        #endregion
    }
}
