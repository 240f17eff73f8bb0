// Stand-in for WpfUsbHidLibrary: the Logitech G910Spark keyboard on the (simulated) HID device "G910 Spark Keyboard".
namespace WpfUsbHidLibrary.Devices
{
    public class G910SparkKeyboard : GSeriesKeyboard, IG910SparkKeyboard
    {
        public const string PRODUCT = "G910 Spark Keyboard";

        public G910SparkKeyboard() : base(PRODUCT)
        {
        }
    }
}
