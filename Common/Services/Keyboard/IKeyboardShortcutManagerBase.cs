namespace Dranetia.Phoenix.Services.Keyboard
{
    /// <summary>
    /// Turns key presses into the actions they are bound to.
    /// </summary>
    public interface IKeyboardShortcutManagerBase
    {
        /// <summary>
        /// True when the key is bound to an action, whose KeyMappingTriggered message has then been sent.
        /// </summary>
        bool OnKeypress(KeyCombination keyCombination, KeyMessageBase.KeyPressType pressType);
    }
}
