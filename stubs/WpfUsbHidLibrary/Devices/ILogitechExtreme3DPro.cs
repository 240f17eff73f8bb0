// Stand-in for WpfUsbHidLibrary: the Logitech Extreme 3D Pro joystick.
namespace WpfUsbHidLibrary.Devices
{
    public interface ILogitechExtreme3DPro : IUsbHidDevice
    {
        LogitechExtreme3DPro.LogitechExtreme3DProData ProcessData(byte[] data);
    }
}
