// Stand-in for WpfUsbHidLibrary: the G and M keys of a Logitech G-series keyboard.
using System.Collections.Generic;

namespace WpfUsbHidLibrary.Devices
{
    public interface IGSeriesKeyboard : IUsbHidDevice
    {
        List<GSeriesKeyboard.GKeys> PressedGKeys { get; }
        List<GSeriesKeyboard.MKeys> PressedMKeys { get; }
        void Initialize();
        void ProcessSpecialKeys(byte[] data);
        void M1On();
        void M2On();
        void M3On();
        GSeriesKeyboard.MKeys GetMKey();
    }
}
