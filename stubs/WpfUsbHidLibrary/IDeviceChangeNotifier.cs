// Stand-in for WpfUsbHidLibrary: the device arrival/removal notifier as an instance.
namespace WpfUsbHidLibrary
{
    public interface IDeviceChangeNotifier
    {
        void Start();
        void Stop();
    }
}
