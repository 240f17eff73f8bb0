/*
 * Holds one joystick sample (X, Y, Z and U axis values plus a button mask) and turns each axis
 * into a camera command value. Derived types supply each axis range and may override the midpoint.
 * The X, Y and Z setters clamp into that range. Converting an axis first snaps values near the
 * midpoint to the midpoint, using a dead zone set in the constructor, and then maps the result
 * linearly onto the camera range. A stopwatch started at construction measures the sample's age
 * until Expire stops it.
 */
using System;

namespace Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick
{
    public abstract class JoystickDataBase : IJoystickData
    {
        /// <summary>
        /// Default tolerance for AreSimilar; values differing by at most this amount count as
        /// similar.
        /// </summary>
        public const int MAX_DELTA_FOR_SIMILARITY = 10;
        public const double DEFAULT_SLICE = 0.3;
        /// <summary>
        /// Read by the constructor through DeadZoneRadius. A derived initializer for an overriding
        /// Slice runs before the base constructor, so its value is the one used.
        /// </summary>
        public virtual double Slice { get; set; } = DEFAULT_SLICE;

        public abstract long ID { get; }

        private readonly System.Diagnostics.Stopwatch _lifeTimer;

        /// <summary>
        /// Half-width of the band around MidPoint that FilterOutMiddleValues snaps to the midpoint.
        /// It is set once in the constructor, so later Slice changes leave it unchanged.
        /// </summary>
        protected int DeadZone { get; set; }
        /// <summary>
        /// Grows until Expire stops the stopwatch, then stays fixed.
        /// </summary>
        public TimeSpan Age => _lifeTimer.Elapsed;
        public uint Buttons { get; set; }

        private int _z;
        private int _x;
        private int _y;
        private int _u;

        public int Y { get => _y; 
            // Out-of-range values are clamped to the nearest bound rather than rejected; X and Z
            // follow the same rule.
            set 
            {
                if (value > MaximumY)
                {
                    _y = MaximumY;
                    return;
                }
                if (value < MinimumY)
                {
                    _y = MinimumY;
                    return;
                }

                _y = value;

            } }
        public int X { get => _x; set 
            {
                if (value > MaximumX)
                {
                    _x = MaximumX;
                    return;
                }
                if (value < MinimumX)
                {
                    _x = MinimumX;
                    return;
                }

                _x = value;

            }
        }
        public int Z { get => _z; set 
            { 
                if (value > MaximumZ)
                {
                    _z = MaximumZ;
                    return;
                }

                if (value < MinimumZ)
                {
                    _z = MinimumZ;
                    return;
                }

                _z = value; 
            } 
        }

        /// <summary>
        /// Unlike X, Y and Z, U is stored without clamping, so it can lie outside
        /// MinimumU..MaximumU.
        /// </summary>
        public int U { get => _u; set { _u = value;  } }

        public abstract int MinimumX { get; }
        public abstract int MaximumX { get; }

        public abstract int MinimumY { get; }
        public abstract int MaximumY { get; }

        public abstract int MinimumZ { get; }
        public abstract int MaximumZ { get; }

        public abstract int MinimumU { get; }
        public abstract int MaximumU { get; }

        public abstract bool HasU { get; }

        public JoystickDataBase()
        {
            // Started here so Age counts from when the sample was created.
            _lifeTimer = new System.Diagnostics.Stopwatch();
            _lifeTimer.Start();

            //This is a crude conversion from slice to DeadZone.
            //We used to assume 0 was the mid point of the device but this is no longer the case as some joysticks have a dead zone near the max of the range
            DeadZone = DeadZoneRadius();
        }

        public virtual int ConvertJoystickXValueToCameraValue(int cameraMinimum,
            int cameraMaximum)
        {
            return ConvertJoystickValueToCameraValueAndFilterOutDeadzone(X, 
                MinimumX, 
                MaximumX,
                cameraMinimum,
                cameraMaximum);
        }

        public virtual int ConvertJoystickYValueToCameraValue(int cameraMinimum,
            int cameraMaximum)
        {
            return ConvertJoystickValueToCameraValueAndFilterOutDeadzone(Y, 
                MinimumY, 
                MaximumY,
                cameraMinimum,
                cameraMaximum);
        }

        public virtual int ConvertJoystickZValueToCameraValue(int cameraMinimum,
            int cameraMaximum)
        {
            return ConvertJoystickValueToCameraValueAndFilterOutDeadzone(Z,
                MinimumZ,
                MaximumZ,
                cameraMinimum,
                cameraMaximum);
        }

        public virtual int ConvertJoystickUValueToCameraValue(int cameraMinimum,
            int cameraMaximum)
        {
            return ConvertJoystickValueToCameraValueAndFilterOutDeadzone(U, MinimumU,
                MaximumU,
                cameraMinimum,
                cameraMaximum);
        }

        protected int ConvertJoystickValueToCameraValueAndFilterOutDeadzone(int joystickValue,
            int joystickMinimum,
            int joystickMaximum,
            int cameraMinimum,
            int cameraMaximum)
        {
            // Filtering runs before scaling, so a value inside the dead zone is scaled as the
            // midpoint.
            joystickValue = FilterOutMiddleValues(joystickValue);

            return ConvertJoystickValueToCameraValue(joystickValue,
                joystickMinimum,
                joystickMaximum,
                cameraMinimum, 
                cameraMaximum);
        }

        public static int ConvertJoystickValueToCameraValue(int joystickValue,
            int joystickMinimum,
            int joystickMaximum,
            int cameraMinimum,
            int cameraMaximum)
        {
            // Linear map, rounding half away from zero. For example, 175 in -350..350 onto 0..10
            // gives 525/700*10 = 7.5, which rounds to 8. Nothing is clamped, so input outside the
            // joystick range gives output outside the camera range.
            return (int) Math.Round(
                ((double)joystickValue - joystickMinimum) / ((double)joystickMaximum - joystickMinimum) *
                (cameraMaximum - cameraMinimum) + cameraMinimum,
                0,
                MidpointRounding.AwayFromZero);
        }

        public static int ConvertJoystickZValueToTernaryCameraValue(int joystickValue,
            int cameraMinimum,
            int cameraMaximum)
        {
            // Only the sign matters. Zero gives 0, not the camera midpoint; positive gives
            // cameraMaximum and negative gives cameraMinimum.
            if (joystickValue == 0)
            {
                return 0;
            }

            return joystickValue > 0 ? cameraMaximum : cameraMinimum;
        }

        public int DeadZoneRadius()
        {
            // Uses the X range for every axis. With 0..65535 and Slice 0.3 this is
            // round(65535*0.3/2) = 9830.
            return (int)Math.Round(Math.Abs((double)MaximumX - MinimumX) * Slice / 2);
        }

        protected int FilterOutMiddleValues(int rawValue)
        {
            //The filtered X, Y, Z constitutes the dead zone.

            var middle = MidPoint();
            // Both bounds are exclusive. With midpoint 32767 and DeadZone 9830, values
            // 22938..42596 become 32767, while 22937 itself passes through.
            if (rawValue > middle - DeadZone &&
                rawValue < middle + DeadZone)
            {
                return middle;
            }

            return rawValue;
        }

        /// <summary>
        /// Recomputed on each read from the current axis value; U is filtered against the same
        /// midpoint as the other axes.
        /// </summary>
        public int FilteredX => FilterOutMiddleValues(X);
        public int FilteredY => FilterOutMiddleValues(Y);
        public int FilteredZ => FilterOutMiddleValues(Z);

        public int FilteredU => FilterOutMiddleValues(U);


        public virtual int MidPoint()
        {
            // Centre of the X range, halved by a shift so odd sums round down: 0..65535 gives
            // 32767. Every Filtered* comparison uses this one value.
            return (MaximumX + MinimumX) >> 1;
        }

        public bool IsFilteredXBelowMidpoint() => FilteredX < MidPoint();

        public bool IsFilteredXAboveMidpoint() => FilteredX > MidPoint();

        public bool IsFilteredXEqualToMidpoint() => FilteredX == MidPoint();

        public bool IsFilteredYBelowMidpoint() => FilteredY < MidPoint();

        public bool IsFilteredYAboveMidpoint() => FilteredY > MidPoint();

        public bool IsFilteredYEqualToMidpoint() => FilteredY == MidPoint();

        public bool IsFilteredZBelowMidpoint() => FilteredZ < MidPoint();

        public bool IsFilteredZAboveMidpoint() => FilteredZ > MidPoint();

        public bool IsFilteredZEqualToMidpoint() => FilteredZ == MidPoint();

        public bool IsFilteredUBelowMidpoint() => FilteredU < MidPoint();
        public bool IsFilteredUAboveMidpoint() => FilteredU > MidPoint();
        public bool IsFilteredUEqualToMidpoint() => FilteredU == MidPoint();

        /// <summary>
        /// Compares raw, unfiltered axes and ignores Buttons, so samples that differ only in
        /// buttons are equal.
        /// </summary>
        public virtual bool Equals(IJoystickData other)
        {
            if (other == null)
            {
                return false;
            }

            return X == other.X && Y == other.Y && Z == other.Z && U == other.U;
        }

        /// <summary>
        /// True only when filtered X, Y and Z all equal the midpoint and no button bit is set; U is
        /// not checked.
        /// </summary>
        public bool IsZero => IsFilteredXEqualToMidpoint() && 
                              IsFilteredYEqualToMidpoint() && 
                              IsFilteredZEqualToMidpoint() && (Buttons | 0) == 0;

        public void Expire()
        {
            // Stops only the timer; the sample stays usable and Age keeps the final elapsed time.
            _lifeTimer.Stop();
        }

        protected static bool AreSimilar(int value1, int value2, int maxDelta = MAX_DELTA_FOR_SIMILARITY)
        {
            // The bound is inclusive: with the default 10, 100 and 110 are similar but 100 and 111
            // are not.
            return Math.Abs(value1 - value2) <= maxDelta;
        }
    }
}
