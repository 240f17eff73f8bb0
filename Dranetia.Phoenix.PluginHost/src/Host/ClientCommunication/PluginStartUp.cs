/*
 * Immutable record of a plugin start report: its ID and listening port.
 */
namespace Dranetia.Phoenix.PluginHost.Host.ClientCommunication
{
    public class PluginStartUp
    {
        public PluginStartUp(string id, int port)
        {
            ID = id;
            Port = port;
        }

        public string ID { get; }

        public int Port { get; }
    }
}
