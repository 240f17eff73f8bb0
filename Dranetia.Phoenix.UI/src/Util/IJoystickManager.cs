/*
 * Holds at most one current joystick listener, which is read through JoystickListener and changed
 * through the set and unset methods.
 */
using Dranetia.Phoenix.UI.Util.Joystick;

namespace Dranetia.Phoenix.UI.Util
{
    public interface IJoystickManager
    {
        IJoystickListener JoystickListener { get; }

        void SetJoystickListener(IJoystickListener joystickListener);

        void UnsetJoystickListener(IJoystickListener joystickListener);
    }
}
