namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    /// <summary>
    /// A shape a plugin draws over the video; ID names it for later updates and removal.
    /// </summary>
    public abstract class Overlay
    {
        protected Overlay(OverlayType type)
        {
            TypeOfOverlay = type;
        }

        public string ID { get; set; }

        public OverlayType TypeOfOverlay { get; }
    }
}
