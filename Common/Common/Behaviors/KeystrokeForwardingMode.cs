namespace Dranetia.Phoenix.Common.Behaviors
{
    /// <summary>
    /// Whether a top window hands the keystrokes it does not handle on to the application's shortcuts.
    /// </summary>
    public enum KeystrokeForwardingMode
    {
        Disabled,
        Enabled
    }
}
