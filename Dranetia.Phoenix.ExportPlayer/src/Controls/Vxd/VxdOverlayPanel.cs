/*
 * Overlay panel that, each time it is loaded, copies its layer's underlay window handle into
 * VideoWindowHandle. If the layer is null or the handle is zero, it logs a warning and leaves
 * VideoWindowHandle unchanged.
 */
using System;
using System.Windows;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Tucson.Controls;

namespace Dranetia.Phoenix.ExportPlayer.Controls.Vxd
{
    public class VxdOverlayPanel : OverlayPanel
    {
        public VxdOverlayPanel()
        {
            Loaded += VxdOverlayPanel_Loaded;
        }

        private void VxdOverlayPanel_Loaded( object sender, RoutedEventArgs e )
        {
            if ( Layer == null )
            {
                Log.Warn("Layer is null, cannot assign VideoWindowHandle.");
            }
            else if ( Layer.UnderlayWindowHandle == IntPtr.Zero )
            {
                Log.Warn("Layer UnderlayWindowHandle is 0, cannot assign VideoWindowHandle.");
            }
            else
            {
                VideoWindowHandle = Layer.UnderlayWindowHandle;
            }
        }
    }
}
