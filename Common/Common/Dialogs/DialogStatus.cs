namespace Dranetia.Phoenix.Common.Dialogs
{
    /// <summary>
    /// What a dialog tells: plain information or a warning.
    /// </summary>
    public enum DialogStatus
    {
        Information,
        Warning
    }
}
