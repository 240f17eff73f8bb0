namespace Dranetia.Phoenix.Shared
{
    /// <summary>
    /// Constants of the SpillGuard alert handling, imported by the alerts manager.
    /// </summary>
    public static class SpillGuardConstants
    {
    }
}
