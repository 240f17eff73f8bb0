namespace Dranetia.Phoenix.PluginHostInterfaces.Drawing
{
    public enum OverlayType
    {
        /// <summary>
        /// Each shape class passes its own value to the Overlay constructor, so a new shape needs
        /// its own entry.
        /// </summary>
        LINE,
        RECTANGLE,
        ELLIPSE,
        TEXT_BOX,
        POLYGON
    }
}
