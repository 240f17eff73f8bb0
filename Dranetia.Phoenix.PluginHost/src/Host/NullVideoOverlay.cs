/*
 * No-op video-overlay handler; its shared Instance ignores aspect-ratio, digital PTZ and window
 * notifications.
 */
using System.Windows;

using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host
{
    internal class NullVideoOverlay : IOCCPluginVideoOverlay
    {
        public static readonly NullVideoOverlay Instance = new NullVideoOverlay();

        public FrameworkElement CreateVideoOverlay()
        {
            // Returns no element, so nothing is created for this handler.
            return null;
        }
        public void OnVideoViewStreamAspectRatio(double aspectRatio)
        {
            // Do nothing
        }

        public void OnVideoViewDigitalPtzInfo(Rect normalizedDPTZWindow)
        {
            // Do nothing
        }

        public void OnVideoViewWindow(Rect normalizedVideoWindow, double rotation)
        {
            // Do nothing
        }
    }
}
