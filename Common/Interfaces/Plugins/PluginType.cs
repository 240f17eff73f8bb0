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
        OVERLAY = Overlay,
        Native = Content,

        // Kinds of plug-in the workspace and tabs tell apart: extensions of the client, plug-ins that run on the
        // server, and whole applications.
        ExtensionPlugin,
        Server,
        Application
    }
}
