/*
 * Connects the host to one plugin process over gRPC. The constructor opens a channel to a loopback
 * port and builds the plugin-service client the host uses for requests such as loading the plugin.
 */
using System.Diagnostics.CodeAnalysis;

using Grpc.Core;
using Dranetia.Phoenix.Common.Extensions;

namespace Dranetia.Phoenix.PluginHost.Host
{
    [SuppressMessage("Microsoft.Design", "CA1063:ImplementIDisposableCorrectly", Justification = "This object only has managed resources that will be disposed")]
    public class PluginHostIpc : IPluginHostIpc
    {
        private readonly Channel _hostToClientChannel = null;

        public PluginHostIpc(int port)
        {
            _hostToClientChannel = new Channel($"127.0.0.1:{port}", ChannelCredentials.Insecure);
            PluginService = new IPC.Services.PluginService.PluginServiceClient(_hostToClientChannel);
        }

        public IPC.Services.PluginService.IPluginServiceClient PluginService { get; }

        public void Dispose()
        {
            // Starts the channel shutdown and passes the task to RunAsync instead of awaiting it
            // here.
            _hostToClientChannel.ShutdownAsync().RunAsync();
        }
    }
}
