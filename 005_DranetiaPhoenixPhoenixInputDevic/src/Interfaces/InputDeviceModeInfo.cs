namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    /// <summary>
    /// Extra mode information passed through IInputDevice.ModeInfo.
    /// </summary>
    public enum InputDeviceModeInfo
    {
        SYNC_ALL_IN,
        SYNC_ALL_OUT
    }
}
