/*
 * Extends IOCCHostOverlay with a settable flag for plugin readiness to receive notifications.
 */
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Client
{
    internal interface IOCCHostOverlayInternal : IOCCHostOverlay
    {
        bool IsPluginReadyToReceiveNotifications { get; set; }
    }
}
