// Stand-in for WpfUsbHidLibrary: the KBD5000's keypad on the (simulated) HID device "KBD5000 Keypad".
using WpfUsbHidLibrary.USB.Classes;

namespace WpfUsbHidLibrary.Devices
{
    public class KBD5000Keypad : HidDevice, IKBD5000Keypad
    {
        public const string PRODUCT = "KBD5000 Keypad";

        public KBD5000Keypad() : base(PRODUCT)
        {
        }

        public KBD5000Data.InputData ProcessKeypadData(byte[] data) => KBD5000Data.Parse(data);

        public void KeypadLightOnOff(KBD5000Data.Preset preset) => Write(KBD5000Data.LightReport(preset));
    }
}
