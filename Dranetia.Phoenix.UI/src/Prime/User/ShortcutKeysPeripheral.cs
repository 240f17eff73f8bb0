namespace Dranetia.Phoenix.UI.Prime.User
{
    /// <summary>
    /// The input device whose shortcuts the shortcut bindings page shows.
    /// </summary>
    public enum ShortcutKeysPeripheral
    {
        Keyboard
    }
}
