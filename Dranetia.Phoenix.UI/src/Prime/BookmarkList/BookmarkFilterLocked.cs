/*
 * Gives the lock filter for the bookmark list. Zero keeps both locked and unlocked bookmarks.
 */
namespace Dranetia.Phoenix.UI.Prime.BookmarkList
{
    public enum BookmarkFilterLocked
    {
        LockedAndUnlockedBookmarks = 0,
        LockBookmarks = 1,
        UnlockedBookmarks = 2,
    }
}
