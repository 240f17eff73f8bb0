// Stand-in for WpfUsbHidLibrary: the base of the library's devices. Connect opens the plugged device of its product (or
// waits for it to arrive), input reports are raised as DataReceived, output reports are written to the device.
using System;
using WpfUsbHidLibrary.Devices;

namespace WpfUsbHidLibrary.USB.Classes
{
    public abstract class HidDevice : IUsbHidDevice, IDisposable
    {
        private readonly object _sync = new object();
        private readonly string _product;
        private SimulatedHidDevice _device;
        private bool _listening;

        protected HidDevice(string product)
        {
            _product = product;
        }

        public event Action OnConnected;
        public event Action OnDisconnected;
        public event EventHandler<DeviceDataEventArgs> DataReceived;

        public bool IsDeviceConnected
        {
            get { lock (_sync) { return _device != null; } }
        }

        public void Connect()
        {
            lock (_sync)
            {
                if (!_listening)
                {
                    _listening = true;
                    DeviceChangeNotifier.DeviceArrived += Attach;
                }
            }

            var device = SimulatedHidDevice.Find(_product);
            if (device != null)
            {
                Attach(device);
            }
        }

        protected void Write(params byte[] report)
        {
            SimulatedHidDevice device;
            lock (_sync)
            {
                device = _device;
            }
            device?.Write(report);
        }

        public void Dispose()
        {
            lock (_sync)
            {
                _listening = false;
                DeviceChangeNotifier.DeviceArrived -= Attach;
                if (_device != null)
                {
                    _device.InputReport -= Received;
                    _device.Unplugged -= Detach;
                    _device = null;
                }
            }
        }

        private void Attach(SimulatedHidDevice device)
        {
            lock (_sync)
            {
                if (!_listening || _device != null || device.Product != _product)
                {
                    return;
                }
                _device = device;
                device.InputReport += Received;
                device.Unplugged += Detach;
            }
            OnConnected?.Invoke();
        }

        private void Detach()
        {
            lock (_sync)
            {
                if (_device == null)
                {
                    return;
                }
                _device.InputReport -= Received;
                _device.Unplugged -= Detach;
                _device = null;
            }
            OnDisconnected?.Invoke();
        }

        private void Received(byte[] report)
        {
            DataReceived?.Invoke(this, new DeviceDataEventArgs(report));
        }
    }
}
