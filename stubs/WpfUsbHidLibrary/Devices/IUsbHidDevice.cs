// Stand-in for WpfUsbHidLibrary: what every device offers its user.
using System;

namespace WpfUsbHidLibrary.Devices
{
    public interface IUsbHidDevice
    {
        event Action OnConnected;
        event Action OnDisconnected;
        event EventHandler<DeviceDataEventArgs> DataReceived;
        bool IsDeviceConnected { get; }
        void Connect();
    }
}
