// Stand-in for WpfUsbHidLibrary: the KBD5000's jog/shuttle on the (simulated) HID device "KBD5000 Jog".
using WpfUsbHidLibrary.USB.Classes;

namespace WpfUsbHidLibrary.Devices
{
    public class KBD5000Jog : HidDevice, IKBD5000Jog
    {
        public const string PRODUCT = "KBD5000 Jog";

        public KBD5000Jog() : base(PRODUCT)
        {
        }

        public KBD5000Data.InputData ProcessJogData(byte[] data) => KBD5000Data.Parse(data);

        public void JogLightOnOff(KBD5000Data.Preset preset) => Write(KBD5000Data.LightReport(preset));
    }
}
