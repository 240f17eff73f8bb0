namespace Microsoft.WindowsAPICodePack.Taskbar
{
    /// <summary>
    /// Specifies a known category to add a list of items to.
    /// </summary>
    internal enum KnownDestinationCategory
    {
        /// <summary>
        /// Adds to the frequently used category.
        /// </summary>
        Frequent = 1,
        /// <summary>
        /// Adds to the recently used category.
        /// </summary>
        Recent = 2,
    }
}
