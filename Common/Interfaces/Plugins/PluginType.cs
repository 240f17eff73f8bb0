namespace Dranetia.Phoenix.Interfaces.Plugins
{
    /// <summary>
    /// Whether a plugin fills a cell or lies over the video; the upper-case names are the same
    /// values under the plugin interfaces' spelling.
    /// </summary>
    public enum PluginType
    {
        Content,
        Overlay,
        CONTENT = Content,
        OVERLAY = Overlay
    }
}
