// Stand-in for WpfUsbHidLibrary: the Logitech Extreme 3D Pro on the (simulated) HID device "Extreme 3D Pro".
// Input report (8 bytes): X, Y and twist Z as Int16 (-350..350, up is negative Y), byte 6 buttons 1-8 (bit 0 = Trigger),
// byte 7 low nibble buttons 9-12 and high nibble the hat switch (a HatSwitchPosition).
using System;
using System.Collections.Generic;
using WpfUsbHidLibrary.USB.Classes;

namespace WpfUsbHidLibrary.Devices
{
    public class LogitechExtreme3DPro : HidDevice, ILogitechExtreme3DPro
    {
        public const string PRODUCT = "Extreme 3D Pro";

        private LogitechExtreme3DProData _previous = new LogitechExtreme3DProData();

        public enum Keys
        {
            Trigger,
            Button2,
            Button3,
            Button4,
            Button5,
            Button6,
            Button7,
            Button8,
            Button9,
            Button10,
            Button11,
            Button12
        }

        /// <summary>
        /// The parts that changed since the previous report.
        /// </summary>
        [Flags]
        public enum ReportType
        {
            NONE = 0,
            BUTTONS = 1,
            HAT_SWITCH = 2,
            JOYSTICK = 4
        }

        public enum HatSwitchPosition
        {
            NONE,
            N,
            NE,
            E,
            SE,
            S,
            SW,
            W,
            NW
        }

        public class LogitechExtreme3DProData
        {
            public ReportType ReportType { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
            public int Z { get; set; }
            public int HatSwitch { get; set; }
            public List<Keys> PressedKeys { get; } = new List<Keys>();
        }

        public LogitechExtreme3DPro() : base(PRODUCT)
        {
        }

        public LogitechExtreme3DProData ProcessData(byte[] data)
        {
            var report = new byte[8];
            Array.Copy(data, report, Math.Min(data.Length, report.Length));
            var result = new LogitechExtreme3DProData
            {
                X = BitConverter.ToInt16(report, 0),
                Y = BitConverter.ToInt16(report, 2),
                Z = BitConverter.ToInt16(report, 4),
                HatSwitch = report[7] >> 4
            };
            var buttons = report[6] | ((report[7] & 0x0F) << 8);
            for (var bit = 0; bit < 12; bit++)
            {
                if ((buttons & (1 << bit)) != 0)
                {
                    result.PressedKeys.Add((Keys)bit);
                }
            }

            if (!new HashSet<Keys>(result.PressedKeys).SetEquals(_previous.PressedKeys))
            {
                result.ReportType |= ReportType.BUTTONS;
            }
            if (result.HatSwitch != _previous.HatSwitch)
            {
                result.ReportType |= ReportType.HAT_SWITCH;
            }
            if (result.X != _previous.X || result.Y != _previous.Y || result.Z != _previous.Z)
            {
                result.ReportType |= ReportType.JOYSTICK;
            }
            _previous = result;
            return result;
        }
    }
}
