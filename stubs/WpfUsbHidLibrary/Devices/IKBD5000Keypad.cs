// Stand-in for WpfUsbHidLibrary: the KBD5000's keypad.
namespace WpfUsbHidLibrary.Devices
{
    public interface IKBD5000Keypad : IUsbHidDevice
    {
        KBD5000Data.InputData ProcessKeypadData(byte[] data);
        void KeypadLightOnOff(KBD5000Data.Preset preset);
    }
}
