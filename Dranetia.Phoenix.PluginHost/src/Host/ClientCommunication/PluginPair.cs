/*
 * Immutable holder that keeps a plugin's model together with the assistant used to send requests
 * to it.
 */
using Dranetia.Phoenix.PluginHost;

namespace Dranetia.Phoenix.PluginHost.Host.ClientCommunication
{
    public class PluginPair
    {
        public PluginPair(PluginModel plugin, IPluginRequestAssistant assistant)
        {
            Plugin = plugin;
            Assistant = assistant;
        }

        public PluginModel Plugin { get; }

        public IPluginRequestAssistant Assistant { get; }
    }
}
