namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// Win32 window messages the client handles.
    /// </summary>
    public enum WindowMessage
    {
        WmGetMinMaxInfo = 0x0024,
        WmNcHitTest = 0x0084
    }
}
