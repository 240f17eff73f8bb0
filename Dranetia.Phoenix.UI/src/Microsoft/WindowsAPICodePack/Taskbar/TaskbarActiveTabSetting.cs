namespace Microsoft.WindowsAPICodePack.Taskbar
{
    /// <summary>
    /// Enums for Thumbnail Toolbar Taskbar options.
    /// </summary>	
    internal enum TaskbarActiveTabSetting
    {
        // ReSharper disable once InconsistentNaming
        UseMdiThumbnail = 0x0001,
        // ReSharper disable once InconsistentNaming
        UseMdiLivePreview = 0x0002
    }
}
