// Stand-in for WpfUsbHidLibrary: the KBD5000 keyboard's report data, buttons and light presets.
// A KBD5000 input report (keypad, jog and joystick alike) is: bytes 0-3 the pressed buttons (Int32, little-endian, one
// KbdButtons bit each), 4-9 the joystick X, Y and twist (Int16 each), 10 the jog and 11 the shuttle (signed bytes).
using System;

namespace WpfUsbHidLibrary.Devices
{
    public static class KBD5000Data
    {
        public const int REPORT_LENGTH = 12;

        public enum KbdButtons
        {
            NOTHING = 0,

            // keypad
            Zero = 1 << 0,
            One = 1 << 1,
            Two = 1 << 2,
            Three = 1 << 3,
            Four = 1 << 4,
            Five = 1 << 5,
            Six = 1 << 6,
            Seven = 1 << 7,
            Eight = 1 << 8,
            Nine = 1 << 9,
            Alt = 1 << 10,
            Shift = 1 << 11,
            Call = 1 << 12,
            FourCell = 1 << 13,
            Fullscreen = 1 << 14,
            NineCell = 1 << 15,
            NineteenCell = 1 << 16,

            // joystick
            FOCUS = 1 << 17,
            IRIS = 1 << 18,
            I = 1 << 19,
            J_SEL = 1 << 20,
            PRESET1 = 1 << 21,

            // jog
            PREV = 1 << 22,
            NEXT = 1 << 23,
            MARK = 1 << 24,
            VIEW = 1 << 25,
            PLAY_PAUSE = 1 << 26,
            SNAPSHOT = 1 << 27,
            CLOCK_PRESSED = 1 << 28,
            CLOCK_RELEASED = 1 << 29,
            BOOKMARK = 1 << 30
        }

        /// <summary>
        /// Light settings; each is sent to the device as one output report.
        /// </summary>
        public enum Preset : byte
        {
            OFF,
            RESET,
            NO_COLOR,
            GREEN,
            SHIFT_ON,
            TWO_ON,
            HOME,
            FOCUS,
            IRIS,
            SYNC_ON,
            DIGITAL_PTZ,
            MONITOR_TILE,
            MONITOR_EXPAND,
            TRIP_SET,
            PLAYER_LIGHT,
            PRESET5_LIGHT,
            PRESET6_LIGHT,
            PRESET7_LIGHT,
            PRESET8_LIGHT
        }

        public struct KbdInputs
        {
            public byte[] Keys;
            public short[] Joystick;
            public byte Jog;
            public byte Shuttle;
        }

        public struct InputData
        {
            public KbdInputs kbdInputs;
        }

        /// <summary>
        /// Reads a report; bytes missing from a short report read as zero (released, centred).
        /// </summary>
        public static InputData Parse(byte[] data)
        {
            var report = new byte[REPORT_LENGTH];
            Array.Copy(data, report, Math.Min(data.Length, REPORT_LENGTH));

            var keys = new byte[4];
            Array.Copy(report, 0, keys, 0, 4);
            return new InputData
            {
                kbdInputs = new KbdInputs
                {
                    Keys = keys,
                    Joystick = new[]
                    {
                        BitConverter.ToInt16(report, 4),
                        BitConverter.ToInt16(report, 6),
                        BitConverter.ToInt16(report, 8)
                    },
                    Jog = report[10],
                    Shuttle = report[11]
                }
            };
        }

        /// <summary>
        /// The output report that sets a light preset.
        /// </summary>
        public static byte[] LightReport(Preset preset)
        {
            return new byte[] { 0x01, (byte)preset };
        }
    }
}
