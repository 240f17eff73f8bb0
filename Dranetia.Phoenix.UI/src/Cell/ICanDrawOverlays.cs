using Dranetia.Phoenix.PluginHost.IPC.Services;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Used as the interface for a streaming item that can draw overlays.
    /// </summary>
    public interface ICanDrawOverlays
    {
        /// <summary>
        /// Draws an overlay on the control.
        /// </summary>
        /// <param name="request">DrawOverlayRequest</param>
        Task DrawOverlay(DrawOverlayRequest request);

        /// <summary>
        /// Updates an overlay on the control.
        /// </summary>
        /// <param name="request">DrawOverlayRequest</param>
        Task UpdateOverlay(DrawOverlayRequest request);

        /// <summary>
        /// Removes an overlay on the control.
        /// </summary>
        /// <param name="overlayId">overlayId to remove</param>
        Task RemoveOverlay(string overlayId);

        /// <summary>
        /// Removes all overlay on the control.
        /// </summary>
        Task RemoveAllOverlays();
    }
}
