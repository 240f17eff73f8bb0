namespace Dranetia.Phoenix.PhoenixInputDevices.Interfaces
{
    /// <summary>
    /// Extra mode information passed through IInputDevice.ModeInfo.
    /// </summary>
    public enum InputDeviceModeInfo
    {
        SYNC_ALL_IN,
        SYNC_ALL_OUT,
        // The client's names for the same values.
        SyncPlaybackActive = SYNC_ALL_IN,
        SyncPlaybackNotActive = SYNC_ALL_OUT
    }
}
