// Stand-in for the video management server's client SDK (Dranetia.Serenity): the bookmarks of a system.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerBookmarkManager
    {
        Task<IList<ISerBookmark>> GetBookmarksAsync();
        Task<ISerBookmark> GetBookmarkAsync(string bookmarkId);
        Task<SaveBookmarkResultType> AddBookmarkAsync(string dataSourceId, string name, string description, string groupId, DateTime time, bool isPrivate,
            DateTime? lockStart, DateTime? lockEnd);
        Task<bool> HasAddBookmarkPermission(string dataSourceId = null);
        Task<bool> HasAddPrivateBookmarkPermission();
        Task<bool> HasLockBookmarkPermission();
    }
}
