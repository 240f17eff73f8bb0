/*
 * Holds the "PluginName" string key in the static PluginNameKey field.
 */
namespace Dranetia.Phoenix.PluginHost
{
    public static class LaunchContentConstants
    {
        public static readonly string PluginNameKey = "PluginName";
    }
}
