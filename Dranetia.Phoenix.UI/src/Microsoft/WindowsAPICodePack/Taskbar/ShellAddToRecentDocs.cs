namespace Microsoft.WindowsAPICodePack.Taskbar
{
    /// <summary>
    /// Values run from 1 upward and are not bits, so each value names a single kind of item.
    /// </summary>
    internal enum ShellAddToRecentDocs
    {
        /// <summary>
        /// An absolute IDList that specifies the added item.
        /// </summary>
        Pidl = 0x00000001,
        PathA = 0x00000002,
        PathW = 0x00000003,
        /// <summary>
        /// A pointer to a SHARDAPPIDINFO structure that defines the added item and specifies the application's user model ID.
        /// </summary>
        AppIdInfo = 0x00000004,
        AppIdInfoIdList = 0x00000005,
        Link = 0x00000006,
        AppIdInfoLink = 0x00000007
    }
}
