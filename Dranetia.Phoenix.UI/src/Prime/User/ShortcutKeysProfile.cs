namespace Dranetia.Phoenix.UI.Prime.User
{
    /// <summary>
    /// Which set of keyboard shortcuts the shortcut bindings page edits.
    /// </summary>
    public enum ShortcutKeysProfile
    {
        Personal,
        Global,
        MultiSite
    }
}
