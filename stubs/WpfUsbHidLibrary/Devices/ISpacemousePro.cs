// Stand-in for WpfUsbHidLibrary: the 3Dconnexion SpaceMouse Pro.
namespace WpfUsbHidLibrary.Devices
{
    public interface ISpacemousePro : IUsbHidDevice
    {
        SpacemousePro.SpacemouseData ProcessData(byte[] data);
        void LedOn();
        void LedOff();
        void Rezero();
    }
}
