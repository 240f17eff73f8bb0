/*
 * Base for plugin-side IPC clients: it builds one gRPC metadata set carrying the given id, which
 * subclasses attach to every call.
 */
using Grpc.Core;
using Dranetia.Phoenix.PluginHost.Host.Core;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    public abstract class ClientBase : MarshalByRefNoCleanup
    {
        public ClientBase(string id)
        {
            Headers = new Metadata();
            Headers.Add("id", id);
        }

        protected Metadata Headers { get; }
    }
}
