// Stand-in for WpfUsbHidLibrary: the KBD5000's joystick on the (simulated) HID device "KBD5000 Joystick".
using WpfUsbHidLibrary.USB.Classes;

namespace WpfUsbHidLibrary.Devices
{
    public class KBD5000Joystick : HidDevice, IKBD5000Joystick
    {
        public const string PRODUCT = "KBD5000 Joystick";

        public KBD5000Joystick() : base(PRODUCT)
        {
        }

        public KBD5000Data.InputData ProcessData(byte[] data) => KBD5000Data.Parse(data);

        public void JoystickLightOnOff(KBD5000Data.Preset preset) => Write(KBD5000Data.LightReport(preset));
    }
}
