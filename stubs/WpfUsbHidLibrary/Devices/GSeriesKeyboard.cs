// Stand-in for WpfUsbHidLibrary: a Logitech G-series keyboard's G and M keys on a (simulated) HID device.
// Input report: bytes 0-1 the pressed G keys (bit i = G(i+1)), byte 2 the pressed M keys (bit i = M(i+1)).
using System;
using System.Collections.Generic;
using WpfUsbHidLibrary.USB.Classes;

namespace WpfUsbHidLibrary.Devices
{
    public abstract class GSeriesKeyboard : HidDevice, IGSeriesKeyboard
    {
        private MKeys _mKey = MKeys.M1;

        public enum GKeys
        {
            None = 0,
            G1 = 1,
            G2,
            G3,
            G4,
            G5,
            G6,
            G7,
            G8,
            G9,
            G10,
            G11,
            G12,
            G13,
            G14,
            G15,
            G16,
            G17,
            G18,
            G19,
            G20,
            G21,
            G22,
            G23,
            G24,
            G25,
            G26,
            G27,
            G28,
            // The client's name for no G key.
            Zero = None
        }

        public enum MKeys
        {
            None = 0,
            M1 = 1,
            M2,
            M3,
            /// <summary>
            /// No bank (a shortcut without an M key).
            /// </summary>
            X
        }

        protected GSeriesKeyboard(string product) : base(product)
        {
        }

        public List<GKeys> PressedGKeys { get; } = new List<GKeys>();

        public List<MKeys> PressedMKeys { get; } = new List<MKeys>();

        /// <summary>
        /// Switches the G keys from typing to sending their own reports.
        /// </summary>
        public void Initialize() => Write(0x03, 1);

        public void ProcessSpecialKeys(byte[] data)
        {
            var report = new byte[3];
            Array.Copy(data, report, Math.Min(data.Length, report.Length));
            var gBits = report[0] | (report[1] << 8);
            PressedGKeys.Clear();
            for (var g = GKeys.G1; g <= GKeys.G9; g++)
            {
                if ((gBits & (1 << ((int)g - 1))) != 0)
                {
                    PressedGKeys.Add(g);
                }
            }
            PressedMKeys.Clear();
            for (var m = MKeys.M1; m <= MKeys.M3; m++)
            {
                if ((report[2] & (1 << ((int)m - 1))) != 0)
                {
                    PressedMKeys.Add(m);
                }
            }
        }

        public void M1On() => SetMKey(MKeys.M1);

        public void M2On() => SetMKey(MKeys.M2);

        public void M3On() => SetMKey(MKeys.M3);

        public MKeys GetMKey() => _mKey;

        /// <summary>
        /// Makes the bank active and lights its M key alone.
        /// </summary>
        private void SetMKey(MKeys mKey)
        {
            _mKey = mKey;
            Write(0x02, (byte)(1 << ((int)mKey - 1)));
        }
    }
}
