namespace Dranetia.Phoenix.Interfaces.Tooltip
{
    /// <summary>
    /// How a status line of a camera's tooltip is marked.
    /// </summary>
    public enum ToolTipCameraStatus
    {
        Ok,
        Online,
        Offline,
        Warning,
        Error
    }
}
