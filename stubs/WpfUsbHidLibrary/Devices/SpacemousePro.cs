// Stand-in for WpfUsbHidLibrary: the SpaceMouse Pro on the (simulated) HID device "SpaceMouse Pro".
// Input reports: byte 0 the report id, then 1 = STRAIGHT: X, Y, UpDown; 2 = ANGLE_ROTATION: RotationX, RotationY, Z
// (Int16 each, -350..350); 3 = BUTTON: the pressed buttons as a UInt32 bit mask, bit i = Buttons[i].
using System;
using System.Collections.Generic;
using WpfUsbHidLibrary.USB.Classes;

namespace WpfUsbHidLibrary.Devices
{
    public class SpacemousePro : HidDevice, ISpacemousePro
    {
        public const string PRODUCT = "SpaceMouse Pro";

        public enum ReportType
        {
            UNKNOWN,
            STRAIGHT,
            ANGLE_ROTATION,
            BUTTON
        }

        /// <summary>
        /// A key's value is the button command bit it stands for.
        /// </summary>
        public enum Keys : uint
        {
            TOP = 1u << 0,
            MENU = 1u << 1,
            ROTATE = 1u << 2,
            ROLL = 1u << 3,
            ESCAPE = 1u << 4,
            CTRL = 1u << 5,
            SHIFT = 1u << 6,
            ALT = 1u << 7,
            FIT = 1u << 8,
            FRONT = 1u << 9,
            RIGHT = 1u << 10,
            ONE = 1u << 11,
            TWO = 1u << 12,
            THREE = 1u << 13,
            FOUR = 1u << 14
        }

        /// <summary>
        /// The buttons in the order of their bits in a BUTTON report.
        /// </summary>
        public static readonly Keys[] Buttons =
        {
            Keys.MENU, Keys.FIT, Keys.TOP, Keys.RIGHT, Keys.FRONT, Keys.ROLL, Keys.ONE, Keys.TWO, Keys.THREE, Keys.FOUR,
            Keys.ESCAPE, Keys.ALT, Keys.SHIFT, Keys.CTRL, Keys.ROTATE
        };

        public class SpacemouseData
        {
            public ReportType ReportType { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
            public int UpDown { get; set; }
            public int RotationX { get; set; }
            public int RotationY { get; set; }
            public int Z { get; set; }
            public List<Keys> PressedKeys { get; } = new List<Keys>();
        }

        public SpacemousePro() : base(PRODUCT)
        {
        }

        public SpacemouseData ProcessData(byte[] data)
        {
            var report = new byte[7];
            Array.Copy(data, report, Math.Min(data.Length, report.Length));
            var result = new SpacemouseData();
            switch (report[0])
            {
                case 1:
                    result.ReportType = ReportType.STRAIGHT;
                    result.X = BitConverter.ToInt16(report, 1);
                    result.Y = BitConverter.ToInt16(report, 3);
                    result.UpDown = BitConverter.ToInt16(report, 5);
                    break;
                case 2:
                    result.ReportType = ReportType.ANGLE_ROTATION;
                    result.RotationX = BitConverter.ToInt16(report, 1);
                    result.RotationY = BitConverter.ToInt16(report, 3);
                    result.Z = BitConverter.ToInt16(report, 5);
                    break;
                case 3:
                    result.ReportType = ReportType.BUTTON;
                    var mask = BitConverter.ToUInt32(report, 1);
                    for (var bit = 0; bit < Buttons.Length; bit++)
                    {
                        if ((mask & (1u << bit)) != 0)
                        {
                            result.PressedKeys.Add(Buttons[bit]);
                        }
                    }
                    break;
                default:
                    result.ReportType = ReportType.UNKNOWN;
                    break;
            }
            return result;
        }

        public void LedOn() => Write(0x04, 1);

        public void LedOff() => Write(0x04, 0);

        public void Rezero() => Write(0x07);
    }
}
