namespace Microsoft.WindowsAPICodePack.Taskbar
{
    // ReSharper disable once InconsistentNaming
    public enum ThumbnailAlphaType
    {
        /// <summary>
        /// Unknown is first, so a default-initialised value reads as Unknown.
        /// </summary>
        Unknown,
        NoAlphaChannel,
        HasAlphaChannel
    }
}
