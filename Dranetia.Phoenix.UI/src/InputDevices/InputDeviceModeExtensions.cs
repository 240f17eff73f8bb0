/*
 * Extension method that tells whether an input device mode is one of the two PTZ modes, reconciled
 * or not.
 */
using Dranetia.Phoenix.PhoenixInputDevices.Interfaces;

namespace Dranetia.Phoenix.UI.InputDevices
{
    public static class InputDeviceModeExtensions
    {
        #region METHODS

        public static bool IsAPtzMode(this InputDeviceMode mode)
        {
            return mode == InputDeviceMode.PTZ ||
                mode == InputDeviceMode.PTZ_NOT_RECONCILED;
        }

        #endregion METHODS
    }
}
