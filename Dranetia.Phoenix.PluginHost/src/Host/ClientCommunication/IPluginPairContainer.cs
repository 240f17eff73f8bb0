/*
 * Looks up a PluginPair by its string id.
 */
namespace Dranetia.Phoenix.PluginHost.Host.ClientCommunication
{
    public interface IPluginPairContainer
    {
        PluginPair Get(string id);
    }
}
