namespace Dranetia.Phoenix.PluginHostInterfaces
{
    public interface IOCCHostJoystick
    {
        void EscJoystick();

        void RegisterForJoystickNotifications(bool send);

        /// <summary>
        /// Takes a minimum and maximum for each of the four axes X, Y, Z and U.
        /// </summary>
        void SetJoystickLimits(int xMin, int xMax, int yMin, int yMax, int zMin, int zMax, int uMin, int uMax);
    }
}
