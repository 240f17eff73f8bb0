using static WpfUsbHidLibrary.Devices.GSeriesKeyboard;

namespace Dranetia.Phoenix.UI.Util.Keyboard.Messages
{
    /// <summary>
    /// A G key pressed on a G series keyboard while an M key bank was selected.
    /// </summary>
    public class KeyboardSpecialKeyMessage
    {
        public KeyboardSpecialKeyMessage(GKeys gKey, MKeys mKey)
        {
            GKey = gKey;
            MKey = mKey;
        }

        public GKeys GKey { get; }

        public MKeys MKey { get; }
    }
}
