namespace Dranetia.Phoenix.DataTypes.Overlays
{
    /// <summary>
    /// A shape a plugin draws over a cell's video; its id names it for updates and removal.
    /// Coordinates are fractions of the video frame (0..1).
    /// </summary>
    public abstract class OverlayDrawing
    {
        protected OverlayDrawing(string overlayId)
        {
            OverlayId = overlayId;
        }

        public string OverlayId { get; }
    }
}
