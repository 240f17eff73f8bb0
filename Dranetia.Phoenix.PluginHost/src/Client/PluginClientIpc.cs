/*
 * Opens a single unencrypted gRPC channel to the host on the loopback address at the given port.
 * The four host service clients are all built on that one channel, so they share its connection.
 * Creating the Channel does not connect by itself; Grpc.Core connects on first use.
 */
using Dranetia.Phoenix.PluginHost.IPC.Services;
using static Dranetia.Phoenix.PluginHost.IPC.Services.AuthenticationService;
using static Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateService;
using static Dranetia.Phoenix.PluginHost.IPC.Services.LifeCycleService;
using static Dranetia.Phoenix.PluginHost.IPC.Services.NotificationService;
using Grpc.Core;

namespace Dranetia.Phoenix.PluginHost.Client
{
    public class PluginClientIpc : IPluginClientIpc
    {
        public PluginClientIpc(int port)
        {
            var channel = new Channel($"127.0.0.1:{port}", ChannelCredentials.Insecure);
            LifeCycleService = new LifeCycleServiceClient(channel);
            AuthenticationService = new AuthenticationServiceClient(channel);
            ContainerStateService = new ContainerStateServiceClient(channel);
            NotificationService = new NotificationServiceClient(channel);
        }

        public ILifeCycleServiceClient LifeCycleService { get; }
        public IAuthenticationServiceClient AuthenticationService { get; }
        public IContainerStateServiceClient ContainerStateService { get; }
        public INotificationServiceClient NotificationService { get; }
    }
}
