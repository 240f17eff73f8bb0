/*
 * Joystick sample contract: raw axes and a button bitmask, filtered axes with midpoint tests, and
 * scaling into a caller-given camera range. SpacemouseInputDevice writes the raw axes, uses IsZero
 * to detect switches between idle and moving, and uses HasU to gate knob-push checks.
 */
using System;

namespace Dranetia.Phoenix.PhoenixInputDevices.Util.Joystick
{
    public interface IJoystickData
    {
        /// <summary>
        /// Unsigned so that the top bit fits; SpacemouseInputDevice sets key-release flags in the
        /// four highest bits.
        /// </summary>
        uint Buttons { get; set; }
        int X { get; set; }
        int Y { get; set; }
        int Z { get; set; }
        int U { get; set; }

        int FilteredX { get; }
        int FilteredY { get; }
        int FilteredZ { get; }
        int FilteredU { get; }

        int ConvertJoystickXValueToCameraValue(int cameraMinimum, int cameraMaximum);
        int ConvertJoystickYValueToCameraValue(int cameraMinimum, int cameraMaximum);
        int ConvertJoystickZValueToCameraValue(int cameraMinimum, int cameraMaximum);
        int ConvertJoystickUValueToCameraValue(int cameraMinimum, int cameraMaximum);

        bool IsFilteredXBelowMidpoint();
        bool IsFilteredXAboveMidpoint();
        bool IsFilteredXEqualToMidpoint();

        bool IsFilteredYBelowMidpoint();
        bool IsFilteredYAboveMidpoint();
        bool IsFilteredYEqualToMidpoint();

        bool IsFilteredZBelowMidpoint();
        bool IsFilteredZAboveMidpoint();
        bool IsFilteredZEqualToMidpoint();
        
        bool IsFilteredUBelowMidpoint();
        bool IsFilteredUAboveMidpoint();
        bool IsFilteredUEqualToMidpoint();

        int DeadZoneRadius();
        bool HasU { get; }
        bool IsZero { get; }

        TimeSpan Age { get; }
        long ID { get; }
        void Expire();
        int MidPoint();
        int MinimumX { get; }
        int MaximumX { get; }
        int MinimumY { get; }
        int MaximumY { get; }
        int MinimumZ { get; }
        int MaximumZ { get; }
        int MinimumU { get; }
        /// <summary>
        /// SpacemouseInputDevice derives its knob-push thresholds as 95% and 10% of this value.
        /// </summary>
        int MaximumU { get; }
    }
}
