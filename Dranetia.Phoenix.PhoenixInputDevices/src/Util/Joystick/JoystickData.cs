using System;

namespace Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick
{
    /// <summary>
    /// The default [Joystick]Data class is used for general joystick operations where an Extended version (KBD5000 etc) is not necessary as a custom input device, or is procuring
    /// raw input from a source that is not explicitly associated with a supported IPTZ device
    /// </summary>
    public class JoystickData : JoystickDataBase
    {
        /// <summary>
        /// Read once per instance: changing DefaultSlice affects only instances created afterwards.
        /// </summary>
        public static double DefaultSlice { get; set; } = DEFAULT_SLICE;
        public override double Slice { get; set; } = DefaultSlice;

        public override int MaximumX => 65535;

        public override int MinimumX => 0;

        public override int MaximumY => 65535;

        public override int MinimumY => 0;

        public override int MaximumZ => 65535;

        public override int MinimumZ => 0;

        public override int MaximumU => 0;

        public override int MinimumU => 0;

        public override bool HasU => false;

        public JoystickData()
        {
        }

        /// <summary>
        /// Every instance reports the same ID of -1.
        /// </summary>
        public override long ID => -1;

        /// <summary>
        /// Readings from a different device type never compare equal, even with matching axis
        /// values.
        /// </summary>
        public override bool Equals(IJoystickData other)
        {
            if (!(other is JoystickData))
            {
                return false;
            }

            return base.Equals(other);
        }

        /// <summary>
        /// Returns -1, 0 or 1 regardless of the camera range passed in; readings from 30000 to
        /// 34000 inclusive count as centred and give 0.
        /// </summary>
        public override int ConvertJoystickZValueToCameraValue(int cameraMinimum, int cameraMaximum)
        {
            //The Z-Axis / throttle control controls the zoom speed and is used as a ternary control
            if (Z < 30000)
            {
                return -1;
            }

            return Z > 34000 ? 1 : 0;
        }
    }
}
