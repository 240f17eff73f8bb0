/*
 * Holds at most one joystick listener, replaced by each Set call under a lock.
 */
using Dranetia.Phoenix.UI.Util.Joystick;
namespace Dranetia.Phoenix.UI.Util
{

    public class JoystickManager : IJoystickManager
    {
        private readonly object _joystickListenerLock = new object();

        public IJoystickListener JoystickListener { get; private set; }

        public void SetJoystickListener(IJoystickListener joystickListener)
        {
            lock (this._joystickListenerLock)
            {
                this.JoystickListener = joystickListener;
            }
        }

        public void UnsetJoystickListener(IJoystickListener joystickListener)
        {
            lock (this._joystickListenerLock)
            {
                // Clears only if the given listener is still current, so unsetting an already
                // replaced listener leaves the newer one in place.
                if (this.JoystickListener == joystickListener)
                {
                    this.JoystickListener = null;
                }
            }
        }
    }
}
