namespace Dranetia.Phoenix.Interfaces.Overlays
{
    /// <summary>
    /// An element that video overlays are drawn on.
    /// </summary>
    public interface IElement
    {
        bool IsHidden { get; set; }

        IVideoable Video { get; }

        IOverlayable Overlay { get; }
    }
}
