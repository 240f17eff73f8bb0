namespace Dranetia.Phoenix.UI.Cell
{
    /// <summary>
    /// Defines dialog modes for the CallUpDialog
    /// </summary>
    public enum CallUpDialogMode
    {
        /// <summary>
        /// CameraCallUp is zero, so it is the default mode.
        /// </summary>
        CameraCallUp,
        JumpToTime,
        TriggerPreset
    }
}
