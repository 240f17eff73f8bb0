using Dranetia.Phoenix.UI.Util;
using Dranetia.Phoenix.UI.Util.Joystick;
using Xunit;

namespace Dranetia.Phoenix.Tests.UI.Shell
{
    /// <summary>
    /// Who holds the joystick when views set and unset themselves as its listener.
    /// </summary>
    public class JoystickManagerTests
    {
        /// <summary>
        /// An empty listener: only which listener is held is checked.
        /// </summary>
        private class View : IJoystickListener
        {
        }

        [Fact]
        public void OnlyTheCurrentListenerCanUnsetItself()
        {
            var manager = new JoystickManager();
            var hidden = new View();
            var shown = new View();

            manager.SetJoystickListener(hidden);
            manager.SetJoystickListener(shown);
            // The view hidden earlier leaves: the view shown since keeps the joystick.
            manager.UnsetJoystickListener(hidden);
            Assert.Same(shown, manager.JoystickListener);

            manager.UnsetJoystickListener(shown);
            // Unsetting the current listener leaves none, not the listener set before it.
            Assert.Null(manager.JoystickListener);
        }
    }
}
