// Stand-in for the USB HID hardware behind WpfUsbHidLibrary: a device that is plugged in, sends raw input reports and
// keeps the output reports (lights, LEDs) written to it.
using System;
using System.Collections.Generic;
using System.Linq;

namespace WpfUsbHidLibrary.USB.Classes
{
    public class SimulatedHidDevice
    {
        private static readonly List<SimulatedHidDevice> PluggedDevices = new List<SimulatedHidDevice>();
        private readonly List<byte[]> _outputReports = new List<byte[]>();

        public SimulatedHidDevice(string product)
        {
            Product = product;
        }

        /// <summary>
        /// The product name the library's device classes look for (e.g. KBD5000Joystick.PRODUCT).
        /// </summary>
        public string Product { get; }

        public bool IsPlugged
        {
            get { lock (PluggedDevices) { return PluggedDevices.Contains(this); } }
        }

        /// <summary>
        /// Copies of the output reports written by the host, oldest first.
        /// </summary>
        public IList<byte[]> OutputReports
        {
            get { lock (_outputReports) { return _outputReports.ToList(); } }
        }

        internal event Action<byte[]> InputReport;
        internal event Action Unplugged;

        public void Plug()
        {
            lock (PluggedDevices)
            {
                if (PluggedDevices.Contains(this))
                {
                    return;
                }
                PluggedDevices.Add(this);
            }
            DeviceChangeNotifier.Arrived(this);
        }

        public void Unplug()
        {
            lock (PluggedDevices)
            {
                if (!PluggedDevices.Remove(this))
                {
                    return;
                }
            }
            Unplugged?.Invoke();
        }

        /// <summary>
        /// Sends one raw input report to the host; it arrives on the caller's thread.
        /// </summary>
        public void SendReport(params byte[] report)
        {
            if (IsPlugged)
            {
                InputReport?.Invoke(report.ToArray());
            }
        }

        internal void Write(byte[] report)
        {
            lock (_outputReports)
            {
                _outputReports.Add(report.ToArray());
            }
        }

        internal static SimulatedHidDevice Find(string product)
        {
            lock (PluggedDevices)
            {
                return PluggedDevices.FirstOrDefault(d => d.Product == product);
            }
        }
    }
}
