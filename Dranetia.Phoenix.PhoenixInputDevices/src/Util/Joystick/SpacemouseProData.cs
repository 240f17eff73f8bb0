namespace Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick
{
    using Dranetia.Phoenix.Common.Logging;

    /// <summary>
    /// A joystick data implementation for a 3DConnexion Space Mouse Pro.
    /// </summary>
    public class SpacemouseProData : JoystickDataBase
    {
        /// <summary>
        /// A way to generate a unique ID for every joystick.
        /// </summary>
        private static long IdCounter = 0;

        /// <summary>
        /// The slowest the maximum pan/tilt can be when not pushed all the way over.
        /// 0.3 means 30% of normal.
        /// </summary>
        public static double DefaultSlice { get; set; } = DEFAULT_SLICE;

        /// <summary>
        /// The maximum index in the response curve array
        /// You should NEVER hit this value; if you do, the array spacing is off
        /// </summary>
        private const int MAX_CURVE_INDEX = 350;

        /// <summary>
        /// Joystick z values within this distance of the middle do not zoom.
        /// </summary>
        private const int ZOOM_DEAD_ZONE = 100;

        /// <summary>
        /// Adjust min and max values when normalizing the joystick Z value to range of -1000 ~ 1000
        /// </summary>
        private const int CURVE_MINIMUM = -1000;
        /// <summary>
        /// These two bounds are the intermediate scale shared by the response curve and the zoom
        /// mapping, so a value of -1000 or 1000 stands for full speed in either direction.
        /// </summary>
        private const int CURVE_MAXIMUM = 1000;

        /// <summary>
        /// The PTZ configuration associated with this joystick.
        /// </summary>
        private readonly PtzConfiguration _ptzConfiguration;

        /// <summary>
        /// Describes the exponential curve that the joystick must follow. Pan, tilt, and zoom speeds were determined empirically
        /// to provide the operator with maximum control over speed at any desired tilt angle.
        /// </summary>
        private readonly int[] _responseCurve;

        /// <summary>
        /// a unique Id for each joystick.
        /// </summary>
        private readonly long _id;

        /// <summary>
        /// Takes the current response curve and dead zone (DefaultSlice); the base constructor ran
        /// before Slice was set, so the dead zone is worked out again here.
        /// </summary>
        public SpacemouseProData()
        {
            _ptzConfiguration = PtzConfiguration.Instance;
            _responseCurve = _ptzConfiguration.PtzResponseCurve;
            _id = IdCounter++;
            Slice = DefaultSlice;
            DeadZone = DeadZoneRadius();
        }

        /// <summary>
        /// Gets or sets the slice.
        /// </summary>
        public override double Slice { get; set; }

        /// <summary>
        /// Gets a unique ID for each joystick.
        /// </summary>
        public override long ID 
        { 
            get 
            {
                return _id;
            } 
        }

        /// <summary>
        /// Gets the minimum horizontal joystick value.
        /// </summary>
        public override int MinimumX
        {
            get
            {
                // X reaches the same magnitude as the last curve index, so the largest deflection
                // looks up the final entry in _responseCurve.
                return -1 * MAX_CURVE_INDEX;
            }
        }

        /// <summary>
        /// Gets the maximum horizontal joystick value.
        /// </summary>
        public override int MaximumX
        {
            get
            {
                return MAX_CURVE_INDEX;
            }
        }

        /// <summary>
        /// Gets the minimum vertical joystick value.
        /// </summary>
        public override int MinimumY
        {
            get
            {
                return -1 * MAX_CURVE_INDEX;
            }
        }

        /// <summary>
        /// Gets the maximum vertical joystick value.
        /// </summary>
        public override int MaximumY
        {
            get
            {
                return MAX_CURVE_INDEX;
            }
        }

        /// <summary>
        /// Gets the minimum z joystick value. The z axis is found using left and right on the z axis.
        /// </summary>
        public override int MinimumZ
        {
            get
            {
                // Z uses the literal 350 rather than MAX_CURVE_INDEX; both limits must still match
                // in size or the zoom scale becomes lopsided.
                return -350;
            }
        }

        /// <summary>
        /// Gets the maximum z joystick value. The z axis is found using left and right on the z axis.
        /// </summary>
        public override int MaximumZ
        {
            get
            {
                return MAX_CURVE_INDEX;
            }
        }

        /// <summary>
        /// Gets the minimum u joystick value.
        /// </summary>
        public override int MinimumU
        {
            get
            {
                // The U range mirrors Z and is also written as a literal.
                return -350;
            }
        }

        /// <summary>
        /// Gets the maximum u joystick value.
        /// </summary>
        public override int MaximumU
        {
            get
            {
                return MAX_CURVE_INDEX;
            }
        }

        /// <summary>
        /// whether this device has u axis value
        /// </summary>
        public override bool HasU
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Gets the middle point between minimum and maximum value.
        /// </summary>
        /// <returns></returns>
        public override int MidPoint()
        {
            // Every axis here is symmetric around zero, so zero is treated as centred.
            return 0;
        }

        /// <summary>
        /// Converts the current joystick z value to a camera z value.
        /// </summary>
        /// <param name="cameraMinimum">The absolute minimum camera value (zoom in).</param>
        /// <param name="cameraMaximum">The absolute maximum camera value (zoom out).</param>
        /// <returns>The converted joystick z value in camera terms as a signed integer.</returns>
        public override int ConvertJoystickZValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            // Zoom uses a linear two-step scale and not the response curve that pan and tilt use.
            int value;

            // filter out dead zone
            if ((Z > -ZOOM_DEAD_ZONE) && (Z < ZOOM_DEAD_ZONE))
            {
                // A Z of exactly -100 or 100 is outside the dead zone, so only -99 to 99 count as
                // centred. With a camera range of 0 to 100, the midpoint 50 is the stop value.
                value = (cameraMaximum + cameraMinimum) / 2;     // set to neutral "stop" zoom
            }
            else
            {
                // The first step stretches -350..350 onto -1000..1000; for example Z = 175 becomes
                // 500.
                value = ConvertJoystickValueToCameraValue(Z, MinimumZ, MaximumZ, CURVE_MINIMUM, CURVE_MAXIMUM);
                // The second step maps -1000..1000 onto the camera range, so 500 on a 0..100
                // camera gives 75.
                value = ConvertJoystickValueToCameraValue(value, CURVE_MINIMUM, CURVE_MAXIMUM, cameraMinimum, cameraMaximum);
            }

            return value;
        }

        /// <summary>
        /// Converts the current joystick x value to a camera pan value.
        /// </summary>
        /// <param name="cameraMinimum">The absolute minimum camera value.</param>
        /// <param name="cameraMaximum">The absolute maximum camera value.</param>
        /// <returns>The converted joystick x value in camera terms as a signed integer.</returns>
        public override int ConvertJoystickXValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            // This uses the filtered value, not the raw X.
            int value = FilteredX;
            if (value != MidPoint())
            {
                // remember sign and make ms positive
                int sign = 1;
                // The curve is indexed by magnitude only, so the sign is split off first and put
                // back after the lookup.
                if (value < 0)
                {
                    sign = -1;
                    value = -value;
                }

                // Clamping keeps the array index within the curve; a larger magnitude is logged
                // and treated as full deflection.
                if (value > MAX_CURVE_INDEX)
                {
                    Log.DebugFormat("Warning: x out of range (abs({0}) > {1})", value * sign, MAX_CURVE_INDEX);
                    value = MAX_CURVE_INDEX;
                }

                // restore sign and convert with appropriate lookup table
                value = sign * _responseCurve[value];

                // The curve output is already on the -1000..1000 scale, and this final mapping
                // applies any dead zone of its own.
                value = ConvertJoystickValueToCameraValueAndFilterOutDeadzone(value, CURVE_MINIMUM, CURVE_MAXIMUM, cameraMinimum, cameraMaximum);
            }
            else
            {
                // A centred stick returns the camera's neutral midpoint.
                value = (cameraMaximum + cameraMinimum) / 2;
            }

            return value;
        }

        /// <summary>
        /// Converts the current joystick y value to a camera tilt value.
        /// </summary>
        /// <param name="cameraMinimum">The absolute minimum camera value.</param>
        /// <param name="cameraMaximum">The absolute maximum camera value.</param>
        /// <returns>The converted joystick y value in camera terms as a signed integer.</returns>
        public override int ConvertJoystickYValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            // The sign handling here is the reverse of X, so pushing up gives a negative result
            // before mapping. This inverts the device's Y sense for tilt.
            int value = FilteredY;
            if (value != MidPoint())
            {
                // remember sign and make ms positive
                int sign = -1;
                if (value < 0)
                {
                    sign = 1;
                    value = -value;
                }

                // The clamp and log act as they do for X.
                if (value > MAX_CURVE_INDEX)
                {
                    Log.DebugFormat("Warning: y out of range (abs({0}) > {1})\n", value * sign, MAX_CURVE_INDEX);
                    value = MAX_CURVE_INDEX;
                }

                // restore sign and convert with appropriate lookup table
                value = sign * _responseCurve[value];

                value = ConvertJoystickValueToCameraValueAndFilterOutDeadzone(value, CURVE_MINIMUM, CURVE_MAXIMUM, cameraMinimum, cameraMaximum);
            }
            else
            {
                // A centred Y gives the neutral tilt midpoint.
                value = (cameraMaximum + cameraMinimum) / 2;
            }

            return value;
        }

        /// <summary>
        /// determines whether the other joystick data is a Space Mouse Pro equal to this one
        /// </summary>
        /// <param name="other"></param>
        /// <returns></returns>
        public override bool Equals(IJoystickData other)
        {
            // Data from a different device type never compares equal, even with identical axis
            // values.
            if (!(other is SpacemouseProData))
            {
                return false;
            }
            return base.Equals(other);
        }
    }
}
