// Stand-in for WpfUsbHidLibrary: one raw input report of a device.
using System;

namespace WpfUsbHidLibrary.Devices
{
    public class DeviceDataEventArgs : EventArgs
    {
        public DeviceDataEventArgs(byte[] data)
        {
            Data = data;
        }

        public byte[] Data { get; }
    }
}
