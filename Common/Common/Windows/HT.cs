namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// The Win32 hit-test results of WM_NCHITTEST.
    /// </summary>
    public enum HT
    {
        CLIENT = 1,
        CAPTION = 2,
        LEFT = 10,
        RIGHT = 11,
        TOP = 12,
        TOPLEFT = 13,
        TOPRIGHT = 14,
        BOTTOM = 15,
        BOTTOMLEFT = 16,
        BOTTOMRIGHT = 17,
        BORDER = 18
    }
}
