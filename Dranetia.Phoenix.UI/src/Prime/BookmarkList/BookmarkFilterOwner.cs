/*
 * Gives the owner filter for bookmarks: private and public, public only, private only, or others'
 * private bookmarks.
 */
namespace Dranetia.Phoenix.UI.Prime.BookmarkList
{
    public enum BookmarkFilterOwner
    {
        PrivateAndPublic = 0,
        Public = 1,
        Private = 2,
        OthersPrivate = 3,
    }
}
