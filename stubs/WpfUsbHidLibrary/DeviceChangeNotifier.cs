// Stand-in for WpfUsbHidLibrary: passes the arrival of a (simulated) HID device on to the library's devices while at
// least one user has started it.
using System;
using WpfUsbHidLibrary.USB.Classes;

namespace WpfUsbHidLibrary
{
    public static class DeviceChangeNotifier
    {
        private static readonly object Sync = new object();
        private static int _startCount;

        public static IDeviceChangeNotifier Instance { get; } = new Notifier();

        internal static bool IsRunning
        {
            get { lock (Sync) { return _startCount > 0; } }
        }

        internal static event Action<SimulatedHidDevice> DeviceArrived;

        public static void Start()
        {
            lock (Sync)
            {
                _startCount++;
            }
        }

        public static void Stop()
        {
            lock (Sync)
            {
                if (_startCount > 0)
                {
                    _startCount--;
                }
            }
        }

        internal static void Arrived(SimulatedHidDevice device)
        {
            if (IsRunning)
            {
                DeviceArrived?.Invoke(device);
            }
        }

        private class Notifier : IDeviceChangeNotifier
        {
            public void Start() => DeviceChangeNotifier.Start();

            public void Stop() => DeviceChangeNotifier.Stop();
        }
    }
}
