namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// Whether a window holds docked content.
    /// </summary>
    public enum DockingState
    {
        Undocked,
        Docked
    }
}
