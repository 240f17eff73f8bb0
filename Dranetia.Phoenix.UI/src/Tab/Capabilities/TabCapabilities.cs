/*
 * Bundles the nine per-tab capability objects (sync playback, PTZ, playback, navigation, cells,
 * plugins, alerts, call-up dialog and sequencing) into one holder. A concrete tab type supplies
 * every implementation through the constructor. The get-only properties then expose them unchanged
 * to callers that ask a tab what it can do.
 */
namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public abstract class TabCapabilities
    {
        /// <summary>
        /// Arguments are stored as given with no null checks, so each capability must be a real or
        /// null object supplied by the derived class.
        /// </summary>
        public TabCapabilities(ITabCapabilitySyncPlayback syncPlayback, ITabCapabilityPtz ptz, ITabCapabilityPlayback playback, ITabCapabilityNavigation navigation, ITabCapabilityCells cells, ITabCapabilityPlugins plugins, ITabCapabilityAlerts alerts, ITabCapabilityCallUpDialog callup, ITabCapabilitySequencing sequencing)
        {
            this.SyncPlayback = syncPlayback;
            this.Ptz = ptz;
            this.Playback = playback;
            this.Navigation = navigation;
            this.Cells = cells;
            this.Plugins = plugins;
            this.Alerts = alerts;
            this.CallUp = callup;
            Sequencing = sequencing;
        }

        public ITabCapabilitySyncPlayback SyncPlayback { get; }
        public ITabCapabilityPtz Ptz { get; }
        public ITabCapabilityPlayback Playback { get; }
        public ITabCapabilityNavigation Navigation { get; }
        public ITabCapabilityCells Cells { get; }
        public ITabCapabilityPlugins Plugins { get; }
        public ITabCapabilityAlerts Alerts { get; }
        public ITabCapabilityCallUpDialog CallUp { get; }
        public ITabCapabilitySequencing Sequencing { get; }
    }
}
