/*
 * Bundles the plugin object with the plugin-side interfaces the host calls into, one property
 * each. General uses the internal IPluginGeneralInternal type.
 */
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client
{
    public interface IPluginAdapter
    {
        IPlugin Plugin { get; }

        IPluginGeneralInternal General { get; }

        IOCCPluginJoystick Joystick { get; }

        IOCCPluginPlaybackNotifications PlaybackNotifier { get; }

        IOCCPluginVideoOverlay VideoOverlay { get; }

        IOCCPluginReserved Reserved { get; }

        IOCCPluginOverlay Overlay { get; }
    }
}
