/*
 * No-op joystick handler; its shared Instance ignores every axis notification.
 */
using Dranetia.Phoenix.PluginHostInterfaces;

namespace Dranetia.Phoenix.PluginHost.Host
{
    class NullJoystick : IOCCPluginJoystick
    {
        internal static readonly NullJoystick Instance = new NullJoystick();

        public void OnJoystickNotification(int X, int Y, int Z, int U)
        {
            // Do nothing
        }
    }
}
