/*
 * Lets a plugin turn host video-view notifications on or off. It forwards the flag, with this
 * client's Headers, to a VideoOverlayRegistrationComponent built from the IPC client, plugin
 * adapter and clock.
 */
using System.Reactive.Concurrency;
using Dranetia.Phoenix.PluginHost.Client.HostCommunication.Components;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client.HostCommunication
{
    internal class IXMERIAHostVideoOverlay : ClientBase, IOCCHostVideoOverlay
    {
        private readonly IPluginClientIpc _pluginToHostIpc;
        private readonly IPluginAdapter _pluginAdapter;
        private readonly VideoOverlayRegistrationComponent _registrationComponent;

        public IXMERIAHostVideoOverlay(IPluginClientIpc pluginToHostIpc, IPluginAdapter pluginAdapter, NodaTime.IClock clock, IScheduler scheduler, string id) :base(id)
        {
            _pluginToHostIpc = pluginToHostIpc;
            _pluginAdapter = pluginAdapter;
            // Built once per instance, so every registration call from this class shares the same
            // component.
            _registrationComponent = new VideoOverlayRegistrationComponent(pluginToHostIpc, pluginAdapter, clock);
        }

        public void RegisterForVideoViewNotifications(bool send)
        {
            _registrationComponent.RegisterForVideoViewNotifications(send, Headers);
        }
    }
}
