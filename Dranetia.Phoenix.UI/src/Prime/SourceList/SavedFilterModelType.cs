namespace Dranetia.Phoenix.UI.Prime.SourceList
{
    /// <summary>
    /// The kinds of entries in the source list's saved filter menu.
    /// </summary>
    public enum SavedFilterModelType
    {
        /// <summary>The filter in use; the menu's first entry.</summary>
        CURRENT,
        DEFAULT,
        /// <summary>A filter the user saved.</summary>
        SOURCE,
        /// <summary>A free slot for a saved filter.</summary>
        EMPTY,
        /// <summary>"Save the current filter".</summary>
        NEW,
        /// <summary>"Clear the saved filters".</summary>
        CLEAR_FILTERS
    }
}
