/*
 * Builds the capability set for a monitor wall tab. The PTZ, playback, navigation and call-up
 * dialog slots get wrappers around the tab view model. The sync playback, cells, plugins, alerts
 * and sequencing slots get the Null capability objects.
 */
using Dranetia.Phoenix.UI.Tab.Capabilities;

using MonitorWallTabViewModel = Dranetia.Phoenix.UI.Tab.MonitorWallTab.MonitorWallTabViewModel;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab.Capabilities
{
    public class MonitorWallTabCapabilities : TabCapabilities
    {
        /// <summary>
        /// The four non-null capabilities all wrap the same view model instance.
        /// </summary>
        public MonitorWallTabCapabilities(MonitorWallTabViewModel tabViewModel)
            : base(
                new NullTabCapabilitySyncPlayback(),
                new MonitorWallTabCapabilityPtz(tabViewModel),
                new MonitorWallTabCapabilityPlayback(tabViewModel),
                new MonitorWallTabCapabilityNavigation(tabViewModel),
                new NullTabCapabilityCells(),
                new NullTabCapabilityPlugins(),
                new NullTabCapabilityAlerts(),
                new MonitorWallTabCapabilityCallUpDialog(tabViewModel),
                new NullTabCapabilitySequencing())
        {
        }
    }
}
