// Stand-in for WpfUsbHidLibrary: the KBD5000's jog/shuttle.
namespace WpfUsbHidLibrary.Devices
{
    public interface IKBD5000Jog : IUsbHidDevice
    {
        KBD5000Data.InputData ProcessJogData(byte[] data);
        void JogLightOnOff(KBD5000Data.Preset preset);
    }
}
