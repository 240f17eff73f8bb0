namespace Dranetia.Phoenix.Common.Model
{
    /// <summary>
    /// What a workstation does with the monitor wall cell it has selected, as other workstations
    /// see it. Ptz/Physical and DigitalPtz/Digital name the same modes as PTZ and Digital;
    /// NavigationInputMode the same as Navigation.
    /// </summary>
    public enum MonitorCellInputMode
    {
        Passive,
        DoNotChange,
        Navigation,
        Playback,
        PTZ,
        Digital,
        NavigationInputMode = Navigation,
        Ptz = PTZ,
        Physical = PTZ,
        DigitalPtz = Digital
    }
}
