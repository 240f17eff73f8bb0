namespace Dranetia.Phoenix.UI.Util.Keyboard.Messages
{
    /// <summary>
    /// Asks for the global hot key of a shortcut to be removed.
    /// </summary>
    public class RemoveGlobalKeyMessage
    {
        public RemoveGlobalKeyMessage(IPhxKeyboardShortcut shortcut)
        {
            Shortcut = shortcut;
        }

        public IPhxKeyboardShortcut Shortcut { get; }

        public string ShortcutDisplayString => Shortcut?.DisplayString;
    }
}
