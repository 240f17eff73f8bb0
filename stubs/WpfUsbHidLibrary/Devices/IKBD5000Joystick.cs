// Stand-in for WpfUsbHidLibrary: the KBD5000's joystick.
namespace WpfUsbHidLibrary.Devices
{
    public interface IKBD5000Joystick : IUsbHidDevice
    {
        KBD5000Data.InputData ProcessData(byte[] data);
        void JoystickLightOnOff(KBD5000Data.Preset preset);
    }
}
