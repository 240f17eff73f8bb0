// Stand-in for the video engine's native window host (where a plug-in draws): a blank surface that lets the client's code run.
using System;
using System.Windows.Controls;

namespace Dranetia.Phoenix.UI.Tucson.Controls
{
    /// <summary>
    /// The area a plug-in's window is placed in. The native window is the engine's, so this surface stays blank; it
    /// keeps the handle of the window it hosts.
    /// </summary>
    public class MonitoringWindowHost : Border, IDisposable
    {
        /// <summary>
        /// The handle of the hosted window (0 when none).
        /// </summary>
        public int WindowHandle { get; set; }

        public void Dispose()
        {
            WindowHandle = 0;
        }
    }
}
