// Stand-in for WpfUsbHidLibrary: the Logitech G910Spectrum keyboard on the (simulated) HID device "G910 Spectrum Keyboard".
namespace WpfUsbHidLibrary.Devices
{
    public class G910SpectrumKeyboard : GSeriesKeyboard, IG910SpectrumKeyboard
    {
        public const string PRODUCT = "G910 Spectrum Keyboard";

        public G910SpectrumKeyboard() : base(PRODUCT)
        {
        }
    }
}
