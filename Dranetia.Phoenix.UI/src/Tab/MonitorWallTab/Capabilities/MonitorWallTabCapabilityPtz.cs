/*
 * Adapts PTZ commands to the monitor wall tab view model. Mode queries and toggles are forwarded
 * directly. Going home acts on the current PTZ controller when there is one, and iris and focus
 * control are always reported as unavailable.
 */
using Dranetia.Phoenix.UI.Cell.Ptz;
using Dranetia.Phoenix.UI.Tab.Capabilities;

using MonitorWallTabViewModel = Dranetia.Phoenix.UI.Tab.MonitorWallTab.MonitorWallTabViewModel;

namespace Dranetia.Phoenix.UI.Tab.MonitorWallTab.Capabilities
{
    internal class MonitorWallTabCapabilityPtz : MonitorWallTabCapabilityBase, ITabCapabilityPtz
    {
        public MonitorWallTabCapabilityPtz(MonitorWallTabViewModel tabViewModel)
            : base(tabViewModel)
        {
        }

        public void TogglePtzInputMode(bool forceDigital)
        {
            TabViewModel.TogglePtzInputMode(forceDigital);
        }

        public IPtzControllerBase GetCurrentPtzController()
        {
            return TabViewModel.GetCurrentPtzController();
        }

        public bool IsInDigitalPtzMode()
        {
            return TabViewModel.IsInDigitalPtzMode();
        }

        public void GoToHome()
        {
            // When no PTZ controller is current, the null-conditional call skips GoToHome.
            TabViewModel.GetCurrentPtzController()?.GoToHome();
        }

        public bool IsInPtzMode()
        {
            return TabViewModel.IsInPtzMode();
        }

        public bool CanControlIris()
        {
            // Always false here, whatever camera is selected.
            return false;
        }

        public bool CanControlFocus()
        {
            return false;
        }
    }
}
