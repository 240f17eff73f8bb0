// Stand-in for WpfUsbHidLibrary: the Logitech G910Spark keyboard.
namespace WpfUsbHidLibrary.Devices
{
    public interface IG910SparkKeyboard : IGSeriesKeyboard
    {
    }
}
