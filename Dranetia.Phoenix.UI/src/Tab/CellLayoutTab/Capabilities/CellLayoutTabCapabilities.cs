/*
 * Builds the cell layout tab's capability set by creating one CellLayoutTab capability of each
 * kind, all sharing the same TabViewModel. They are passed to TabCapabilities in its constructor
 * order, and each reports IsSupported true through CellLayoutTabCapability.
 */
using Dranetia.Phoenix.UI.Tab.Capabilities;

namespace Dranetia.Phoenix.UI.Tab.CellLayoutTab.Capabilities
{
    public class CellLayoutTabCapabilities : TabCapabilities
    {
        public CellLayoutTabCapabilities(TabViewModel tabViewModel) : base(
            new CellLayoutTabCapabilitySyncPlayback(tabViewModel),
            new CellLayoutTabCapabilityPtz(tabViewModel),
            new CellLayoutTabCapabilityPlayback(tabViewModel),
            new CellLayoutTabCapabilityNavigation(tabViewModel),
            new CellLayoutTabCapabilityCells(tabViewModel),
            new CellLayoutTabCapabilityPlugins(tabViewModel),
            new CellLayoutTabCapabilityAlerts(tabViewModel),
            new CellLayoutTabCapabilityCallUpDialog(tabViewModel), new CellLayoutTabCapabilitySequencing(tabViewModel))
        {
        }
    }
}
