// Stand-in for WpfUsbHidLibrary: the Logitech G710 keyboard.
namespace WpfUsbHidLibrary.Devices
{
    public interface IG710Keyboard : IGSeriesKeyboard
    {
    }
}
