// Stand-in for WpfUsbHidLibrary: the Logitech G710 keyboard on the (simulated) HID device "G710 Keyboard".
namespace WpfUsbHidLibrary.Devices
{
    public class G710Keyboard : GSeriesKeyboard, IG710Keyboard
    {
        public const string PRODUCT = "G710 Keyboard";

        public G710Keyboard() : base(PRODUCT)
        {
        }
    }
}
