// Stand-in for the video management server's client SDK (Dranetia.Serenity): the bookmarks of every connected system.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Dranetia.Serenity.Utils;

namespace Dranetia.Serenity.Interfaces
{
    public interface ISerBookmarkRepository
    {
        Task<bool> HasAddBookmarkPermission(bool useCache, string systemId, string dataSourceId);
        Task<bool> HasAddPrivateBookmarkPermission(bool useCache, string systemId);
        Task<bool> HasLockBookmarkPermission(bool useCache, string systemId);
        Task<ISerBookmark> GetBookmarkAsync(string bookmarkId, string systemId);
        /// <summary>
        /// This overload returns every bookmark of a data source at a time; the other gets one by
        /// id.
        /// </summary>
        Task<IList<ISerBookmark>> GetBookmarkAsync(string systemId, string dataSourceId, DateTime time);
        /// <summary>
        /// lockStart and lockEnd may be null; the result type reports how the save went.
        /// </summary>
        Task<SaveBookmarkResultType> Add(string dataSourceId, string systemId, string name, string description, string groupId, DateTime time, bool isPrivate,
            DateTime? lockStart, DateTime? lockEnd);
        ObservableResult<ISerBookmark> Refresh();
    }
}
