using System.Windows;

namespace Dranetia.Phoenix.Interfaces.Overlays
{
    /// <summary>
    /// The overlay layer of an element, drawn over its video.
    /// </summary>
    public interface IOverlayable
    {
        FrameworkElement Visual { get; }

        void OnUpdateRequested(object requester);
    }
}
