/*
 * Exposes the loaded plugin's optional interfaces by querying the plugin on every property access.
 */
using Dranetia.Phoenix.PluginHost.Client.HostCommunication;
using Dranetia.Phoenix.PluginHost.Extensions;
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client
{
    public class PluginAdapter : IPluginAdapter
    {
        public IPlugin Plugin { get; internal set; }

        /// <summary>
        /// Unlike the other properties, this creates a new wrapper on each access, even when Plugin
        /// is still null.
        /// </summary>
        public IPluginGeneralInternal General => new PluginGeneralInternal(Plugin);

        /// <summary>
        /// Yields null when Plugin is not yet set or does not provide the service.
        /// </summary>
        public IOCCPluginJoystick Joystick => Plugin?.GetService<IOCCPluginJoystick>();

        public IOCCPluginOverlay Overlay => Plugin?.GetService<IOCCPluginOverlay>();

        public IOCCPluginPlaybackNotifications PlaybackNotifier => Plugin?.GetService<IOCCPluginPlaybackNotifications>();

        public IOCCPluginVideoOverlay VideoOverlay => Plugin?.GetService<IOCCPluginVideoOverlay>();

        public IOCCPluginReserved Reserved => Plugin?.GetService<IOCCPluginReserved>();
    }
}
