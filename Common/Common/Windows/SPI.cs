namespace Dranetia.Phoenix.Common.Windows
{
    /// <summary>
    /// The SystemParametersInfo actions (user32) that the client reads and sets.
    /// </summary>
    public enum SPI : uint
    {
        SetDragFullWindows = 0x0025,
        GetDragFullWindows = 0x0026,
        GetAnimation = 0x0048,
        SetAnimation = 0x0049,
        GetMenuAnimation = 0x1002,
        SetMenuAnimation = 0x1003,
        GetComboBoxAnimation = 0x1004,
        SetComboBoxAnimation = 0x1005,
        GetListBoxSmoothScrolling = 0x1006,
        SetListBoxSmoothScrolling = 0x1007,
        GetSelectionFade = 0x1014,
        SetSelectionFade = 0x1015,
        GetToolTipAnimation = 0x1016,
        SetToolTipAnimation = 0x1017,
        GetCursorShadow = 0x101A,
        SetCursorShadow = 0x101B,
        GetDropShadow = 0x1024,
        SetDropShadow = 0x1025
    }
}
