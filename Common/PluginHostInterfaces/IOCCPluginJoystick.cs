namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCPluginJoystick
    {
        /// <summary>
        /// Reports the same four axes that SetJoystickLimits bounds.
        /// </summary>
        void OnJoystickNotification(int X, int Y, int Z, int U);
    }
}
