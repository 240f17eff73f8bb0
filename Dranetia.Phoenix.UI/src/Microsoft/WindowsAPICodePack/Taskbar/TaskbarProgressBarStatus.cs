namespace Microsoft.WindowsAPICodePack.Taskbar
{
    /// <summary>
    /// Enums for Taskbar Thumbnail ProgressBar options.
    /// </summary>
    internal enum TaskbarProgressBarStatus
    {
        /// <summary>
        /// Values are distinct bits, but there is no Flags attribute, so combining them gives a
        /// value with no named member.
        /// </summary>
        NoProgress = 0,
        Indeterminate = 1,
        Normal = 2,
        Error = 4,
        Paused = 8,
    }
}
