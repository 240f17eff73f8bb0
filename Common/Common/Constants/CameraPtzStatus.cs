namespace Dranetia.Phoenix.Common.Constants
{
    /// <summary>
    /// PTZ mode of a camera in a cell: off, optical PTZ or digital PTZ. Ptz/On and DigitalPtz name
    /// the same modes as Active and Digital.
    /// </summary>
    public enum CameraPtzStatus
    {
        Inactive,
        Active,
        Digital,
        Ptz = Active,
        DigitalPtz = Digital,
        On = Active,
        Off = Inactive,
        Default = Inactive,
        None = Inactive,
        Stop = Inactive,
        Stopped = Inactive,
        Disabled = Inactive,
        FullView = Inactive,
        OnBoard = Active,
        Physical = Active,
        PTZEnabled = Active,
        PtzEnabled = Active,
        Enabled = Active,
        Moving = Active,
        FocusAbsolute = Active,
        DigitalActive = Digital,
        DigitalPTZ = Digital,
        DigitalPtzEnabled = Digital
    }
}
