using System.Windows.Forms;

namespace Dranetia.Phoenix.UI.Util
{
    /// <summary>
    /// Holds the monitor a window or the cursor is on.
    /// </summary>
    public class ScreenWrapper
    {
        public ScreenWrapper(Screen screen)
        {
            Screen = screen;
        }

        public Screen Screen { get; }
    }
}
