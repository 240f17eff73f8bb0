using System;
using Dranetia.Phoenix.Common.Logging;

namespace Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick
{
    /*
     * The KBD5000 Joystick is a custom input device that supports the custom PanTilt, and Z-axis / iris control messages and movement functionality exposed by KBD5000 controllers (DCK, CatalystCmd)
     */
    public class KBD5000JoystickData : JoystickDataBase
    {
        private readonly PtzConfiguration _configInstance;
        private static long IdCounter;
        private readonly long _id;

        public KBD5000JoystickData()
        {
            _configInstance = PtzConfiguration.Instance;
            // Non-atomic increment, so instances created on several threads at once can share an
            // ID.
            _id = IdCounter++;
            // The curve is indexed by absolute deflection 0..350, so it needs at least 351
            // entries.
            _responseCurve = _configInstance.PtzResponseCurve;
        }

        public override long ID => _id;

        private const int MAX_CURVE_INDEX = 350;
        private const int ZOOM_DEAD_ZONE = 100;

        private const int CURVE_MINIMUM = -1000;
        private const int CURVE_MAXIMUM = 1000;

        private readonly int[] _responseCurve;


        public override int MinimumX => -MAX_CURVE_INDEX;

        public override int MaximumX => MAX_CURVE_INDEX;

        public override int MinimumY => -MAX_CURVE_INDEX;

        public override int MaximumY => MAX_CURVE_INDEX;

        public override int MinimumZ => -MAX_CURVE_INDEX;

        public override int MaximumZ => MAX_CURVE_INDEX;

        public override int MinimumU => -MAX_CURVE_INDEX;

        public override int MaximumU => MAX_CURVE_INDEX;

        public override bool HasU => true;

        public override int MidPoint()
        {
            return 0;
        }

        /// <summary>
        /// Returns only the camera midpoint, minimum or maximum; throttle values from -99 to 99 map
        /// to the midpoint.
        /// </summary>
        public override int ConvertJoystickZValueToCameraValue(int cameraMinimum,
            int cameraMaximum)
        {
            //The Z-Axis / throttle control controls the focus/iris control and is used as a discreet control.
            var zoomValue = (cameraMaximum + cameraMinimum) / 2;

            //any throttle value less than (ZOOM_DEAD_ZONE) and more than -(ZOOM_DEAD_ZONE) will be ignored.
            if (-ZOOM_DEAD_ZONE < Z && Z < ZOOM_DEAD_ZONE)
            {
                zoomValue = (cameraMaximum + cameraMinimum) / 2;
            }
            else
            {
                zoomValue = Z > 0 ? cameraMaximum : cameraMinimum;
            }
            return zoomValue;
        }

        public override int ConvertJoystickXValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            //The X, Y Control controls the PanTilt speed of the device and is used as a proportionate control.
            var xValue = FilteredX;
            // Midpoint is 0, so a filtered zero means no movement.
            if (xValue != MidPoint())
            {
                int signum = 1;
                if (xValue < 0)
                {
                    signum = -1;
                    xValue = -xValue;
                }

                // Setter clamps X to ±350, so this branch keeps the curve index in bounds if the
                // range changes.
                if (xValue > MAX_CURVE_INDEX)
                {
                    Log.DebugFormat("Warning: x out of range (abs({0}) > {1})", xValue * signum, MAX_CURVE_INDEX);
                    xValue = MAX_CURVE_INDEX;
                }
                // Sign is restored after lookup, so the curve only describes positive deflection
                // and is mirrored for negative.
                xValue = signum * _responseCurve[xValue];
                // The dead zone is filtered a second time here in curve units (-1000..1000), so
                // curve outputs within 105 of zero map to the camera midpoint.
                xValue = ConvertJoystickValueToCameraValueAndFilterOutDeadzone(xValue, 
                    CURVE_MINIMUM,
                    CURVE_MAXIMUM,
                    cameraMinimum, 
                    cameraMaximum);

            }
            else
            {
                xValue = (cameraMaximum + cameraMinimum) / 2;
            }

            return xValue;
        }

        public override int ConvertJoystickYValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            //The X, Y Control controls the PanTilt speed of the device and is used as a proportionate control.
            var yValue = FilteredY;
            // Same path as X: filtered zero gives the camera midpoint, otherwise the curve value
            // is mirrored by sign and scaled.
            if (yValue != MidPoint())
            {
                int signum = 1;
                if (yValue < 0)
                {
                    signum = -1;
                    yValue = -yValue;
                }

                if (yValue > MAX_CURVE_INDEX)
                {
                    Log.DebugFormat("Warning: y out of range (abs({0}) > {1})\n", yValue * signum, MAX_CURVE_INDEX);
                    yValue = MAX_CURVE_INDEX;
                }

                yValue = signum * _responseCurve[yValue];
                yValue = ConvertJoystickValueToCameraValueAndFilterOutDeadzone(yValue,
                    CURVE_MINIMUM, 
                    CURVE_MAXIMUM,
                    cameraMinimum, 
                    cameraMaximum);
            }
            else
            {
                yValue = (cameraMaximum + cameraMinimum) / 2;
            }

            return yValue;
        }

        public override bool Equals(IJoystickData other)
        {
            if (!(other is KBD5000JoystickData))
            {
                return false;
            }

            return base.Equals(other);
        }
    }
}
