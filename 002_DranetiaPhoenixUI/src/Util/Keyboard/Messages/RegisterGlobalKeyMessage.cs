namespace Dranetia.Phoenix.UI.Util.Keyboard.Messages
{
    /// <summary>
    /// Asks for a shortcut to be registered as a global hot key that opens its saved preset.
    /// </summary>
    public class RegisterGlobalKeyMessage
    {
        public RegisterGlobalKeyMessage(IPhxKeyboardShortcut shortcut)
        {
            Shortcut = shortcut;
        }

        public IPhxKeyboardShortcut Shortcut { get; }
    }
}
