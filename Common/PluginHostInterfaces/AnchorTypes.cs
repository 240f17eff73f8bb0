namespace Dranetia.Phoenix.PluginHostInterfaces
{
    /// <summary>
    /// Edge of the video cell an overlay plugin docks to; None places it in front of the video.
    /// </summary>
    public enum AnchorTypes
    {
        None,
        TOP,
        RIGHT,
        BOTTOM,
        LEFT
    }
}
