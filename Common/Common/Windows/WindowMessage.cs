namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Win32 window messages the client handles.
    /// </summary>
    public enum WindowMessage
    {
        WmGetMinMaxInfo = 0x0024,
        GETMINMAXINFO = 0x0024,
        WM_NCHITTEST = 0x0084,
        NCLBUTTONDBLCLK = 0x00A3,
        SYSCOMMAND = 0x0112,
        DISPLAYCHANGE = 0x007E
    }
}
