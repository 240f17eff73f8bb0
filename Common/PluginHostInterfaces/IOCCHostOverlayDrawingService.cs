using Dranetia.Phoenix.PluginHostInterfaces.Drawing;

namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCHostOverlayDrawingService
    {
        /// <summary>
        /// Removes every overlay at once; RemoveOverlay takes out one by its id.
        /// </summary>
        void ClearOverlays();

        void Draw(Overlay overlay);

        void RemoveOverlay(string overlayId);

        void Update(Overlay overlay);
    }
}
