namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    /// <summary>
    /// Names the device in the manager's Connected and Disconnected calls.
    /// </summary>
    public enum DeviceTypeId
    {
        SPACEMOUSE,
        G710,
        G910,
        KBD5000,
        LOGITECH_EXTREME_3D_PRO,
        // The client's names for the G-series keyboards.
        GSeriesKeyboard = G910,
        GSeriesKeyboardNavigationPanel = G710
    }
}
