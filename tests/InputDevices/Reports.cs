using System;
using System.Linq;
using WpfUsbHidLibrary.Devices;

namespace Dranetia.Phoenix.Tests.InputDevices
{
    /// <summary>
    /// Raw input reports in the layouts of the HID library's stand-in devices.
    /// </summary>
    public static class Reports
    {
        /// <summary>
        /// Twelve bytes: a 4-byte key mask, the three axes as 2-byte values, then one byte each for
        /// jog and shuttle. BitConverter uses the machine's byte order.
        /// </summary>
        public static byte[] Kbd(KBD5000Data.KbdButtons keys = KBD5000Data.KbdButtons.NOTHING, short x = 0, short y = 0,
            short z = 0, sbyte jog = 0, sbyte shuttle = 0)
        {
            return BitConverter.GetBytes((int)keys)
                .Concat(BitConverter.GetBytes(x))
                .Concat(BitConverter.GetBytes(y))
                .Concat(BitConverter.GetBytes(z))
                .Concat(new[] { (byte)jog, (byte)shuttle })
                .ToArray();
        }

        public static byte[] SpacemouseStraight(short x, short y, short upDown) => Spacemouse(1, x, y, upDown);

        public static byte[] SpacemouseRotation(short rotationX, short rotationY, short z) => Spacemouse(2, rotationX, rotationY, z);

        public static byte[] SpacemouseButtons(params SpacemousePro.Keys[] pressed)
        {
            // A key's bit is its position in SpacemousePro.Buttons, not its enum value.
            var mask = pressed.Aggregate(0u, (m, key) => m | (1u << Array.IndexOf(SpacemousePro.Buttons, key)));
            // Report id 3, followed by the 4-byte mask.
            return new byte[] { 3 }.Concat(BitConverter.GetBytes(mask)).ToArray();
        }

        /// <summary>
        /// Seven bytes: the report id, then three 2-byte values. Id 1 carries straight motion and
        /// id 2 rotation.
        /// </summary>
        private static byte[] Spacemouse(byte id, short a, short b, short c)
        {
            return new[] { id }.Concat(BitConverter.GetBytes(a)).Concat(BitConverter.GetBytes(b)).Concat(BitConverter.GetBytes(c)).ToArray();
        }

        public static byte[] Logitech(short x = 0, short y = 0, short z = 0,
            LogitechExtreme3DPro.HatSwitchPosition hat = LogitechExtreme3DPro.HatSwitchPosition.NONE,
            params LogitechExtreme3DPro.Keys[] pressed)
        {
            // Each key sets the bit of its enum value. Bits 0-7 go in the first byte, bits 8-11 in
            // the low half of the next, and the hat in its high half. E.g. key 9 with hat value 2
            // gives 0x00, 0x22.
            var buttons = pressed.Aggregate(0, (m, key) => m | (1 << (int)key));
            return BitConverter.GetBytes(x)
                .Concat(BitConverter.GetBytes(y))
                .Concat(BitConverter.GetBytes(z))
                .Concat(new[] { (byte)(buttons & 0xFF), (byte)(((buttons >> 8) & 0x0F) | ((int)hat << 4)) })
                .ToArray();
        }

        public static byte[] GKeys(GSeriesKeyboard.GKeys? g = null, GSeriesKeyboard.MKeys? m = null)
        {
            // The enum values count from 1: value 1 sets bit 0, and value 9 lands in the second
            // byte as 0x01. A report carries at most one G key and one M key.
            var gBits = g.HasValue ? 1 << ((int)g.Value - 1) : 0;
            var mBits = m.HasValue ? 1 << ((int)m.Value - 1) : 0;
            return new[] { (byte)(gBits & 0xFF), (byte)(gBits >> 8), (byte)mBits };
        }
    }
}
