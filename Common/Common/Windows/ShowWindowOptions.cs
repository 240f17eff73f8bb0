namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// How a window is to be shown, as the Win32 ShowWindow call takes it.
    /// </summary>
    public enum ShowWindowOptions
    {
        SW_SHOWMINIMIZED = 2,
        SW_RESTORE = 9
    }
}
