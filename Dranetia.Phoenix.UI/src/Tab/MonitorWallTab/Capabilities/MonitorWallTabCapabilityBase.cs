/*
 * Base for the monitor wall capability wrappers, each of which forwards calls to a shared
 * MonitorWallTabViewModel.
 */
using MonitorWallTabViewModel = Dranetia.Phoenix.UI.Tab.MonitorWallTab.MonitorWallTabViewModel;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab.Capabilities
{
    internal class MonitorWallTabCapabilityBase : UI.Tab.Capabilities.ITabCapability
    {
        protected MonitorWallTabCapabilityBase(MonitorWallTabViewModel tabViewModel)
        {
            TabViewModel = tabViewModel;
        }

        protected MonitorWallTabViewModel TabViewModel { get; }

        /// <summary>
        /// This property is not virtual, so every derived monitor wall capability reports itself as
        /// supported.
        /// </summary>
        public bool IsSupported => true;
    }
}
