/*
 * PTZ capability that reports no PTZ, digital PTZ, iris or focus control. It ignores mode toggles,
 * whatever forceDigital is, and go-home requests, and returns null for the controller, so callers
 * must check it.
 */
using Dranetia.Phoenix.UI.Cell.Ptz;

namespace Dranetia.Phoenix.UI.Tab.Capabilities
{
    public class NullTabCapabilityPtz : NullTabCapability, ITabCapabilityPtz
    {
        /// <inheritdoc />
        public void TogglePtzInputMode(bool forceDigital)
        {
        }

        /// <inheritdoc />
        public bool IsInPtzMode() => false;

        /// <inheritdoc />
        public bool IsInDigitalPtzMode() => false;

        /// <inheritdoc />
        public bool CanControlIris() => false;

        /// <inheritdoc />
        public bool CanControlFocus() => false;

        /// <inheritdoc />
        public void GoToHome()
        {
        }

        /// <inheritdoc />
        public IPtzControllerBase GetCurrentPtzController() => null;
    }
}
