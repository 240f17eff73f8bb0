namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// How a window is to be shown, as the Win32 ShowWindow call takes it.
    /// </summary>
    public enum ShowWindowOptions
    {
        SW_HIDE = 0,
        SW_SHOWNORMAL = 1,
        SW_SHOWMINIMIZED = 2,
        SW_SHOWMAXIMIZED = 3,
        SW_SHOW = 5,
        SW_MINIMIZE = 6,
        SW_RESTORE = 9
    }
}
