/*
 * Tab capability for PTZ: it toggles the input mode, optionally forcing digital, queries the mode
 * and iris or focus control, goes home, and returns the controller.
 */
using Dranetia.Phoenix.UI.Cell.Ptz;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
	public interface ITabCapabilityPtz : ITabCapability
	{
		void TogglePtzInputMode(bool forceDigital);

		bool IsInPtzMode();
		bool IsInDigitalPtzMode();
		bool CanControlIris();
		bool CanControlFocus();

		void GoToHome();

		IPtzControllerBase GetCurrentPtzController();
	}
}
