// Stand-in for WpfUsbHidLibrary: the Logitech G910Spectrum keyboard.
namespace WpfUsbHidLibrary.Devices
{
    public interface IG910SpectrumKeyboard : IGSeriesKeyboard
    {
    }
}
