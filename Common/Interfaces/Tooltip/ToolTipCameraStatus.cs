namespace Dranetia.Phoenix.Interfaces.Tooltip
{
    /// <summary>
    /// How a status line of a camera's tooltip is marked.
    /// </summary>
    public enum ToolTipCameraStatus
    {
        Online,
        Offline,
        Warning,
        Error,
        Ok = Online
    }
}
