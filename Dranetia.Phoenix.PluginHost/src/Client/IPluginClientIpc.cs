/*
 * Exposes the client stubs of four IPC services: authentication, container state, life cycle and
 * notification. Each client type is nested in its service class, hence the using static
 * directives.
 */
using static Dranetia.Phoenix.PluginHost.IPC.Services.AuthenticationService;
using static Dranetia.Phoenix.PluginHost.IPC.Services.ContainerStateService;
using static Dranetia.Phoenix.PluginHost.IPC.Services.LifeCycleService;
using static Dranetia.Phoenix.PluginHost.IPC.Services.NotificationService;

namespace Dranetia.Phoenix.PluginHost.Client
{
    public interface IPluginClientIpc
    {
        IAuthenticationServiceClient AuthenticationService { get; }

        IContainerStateServiceClient ContainerStateService { get; }

        ILifeCycleServiceClient LifeCycleService { get; }

        INotificationServiceClient NotificationService { get; }
    }
}
