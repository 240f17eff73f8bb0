using System.Windows;

namespace Dranetia.Phoenix.UI.Tucson.Core.Configuration
{
    /// <summary>
    /// One screen of the workstation: its device name and its place on the desktop.
    /// </summary>
    public class MonitorInfo
    {
        public string DeviceName { get; set; }

        /// <summary>
        /// Tells the monitors apart: the device name.
        /// </summary>
        public string Id => DeviceName;

        public Point TopLeft { get; set; }

        public double Width { get; set; }

        public double Height { get; set; }
    }
}
