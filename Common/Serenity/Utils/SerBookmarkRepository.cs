// Stand-in for the video management server's client SDK (Dranetia.Serenity): the bookmarks of every connected system, asked of each system's bookmark manager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Serenity.Utils
{
    public class SerBookmarkRepository : ISerBookmarkRepository
    {
        private readonly ISerenityConnectionStore _connectionStore;

        public SerBookmarkRepository(ISerenityConnectionStore connectionStore)
        {
            _connectionStore = connectionStore;
        }

        public Task<bool> HasAddBookmarkPermission(bool useCache, string systemId, string dataSourceId)
        {
            return Manager(systemId)?.HasAddBookmarkPermission(dataSourceId) ?? Task.FromResult(false);
        }

        public Task<bool> HasAddPrivateBookmarkPermission(bool useCache, string systemId)
        {
            return Manager(systemId)?.HasAddPrivateBookmarkPermission() ?? Task.FromResult(false);
        }

        public Task<bool> HasLockBookmarkPermission(bool useCache, string systemId)
        {
            return Manager(systemId)?.HasLockBookmarkPermission() ?? Task.FromResult(false);
        }

        public Task<ISerBookmark> GetBookmarkAsync(string bookmarkId, string systemId)
        {
            return Manager(systemId)?.GetBookmarkAsync(bookmarkId) ?? Task.FromResult<ISerBookmark>(null);
        }

        /// <summary>
        /// The bookmarks of a data source at the given time (to the second).
        /// </summary>
        public async Task<IList<ISerBookmark>> GetBookmarkAsync(string systemId, string dataSourceId, DateTime time)
        {
            var manager = Manager(systemId);
            if (manager == null)
            {
                return new List<ISerBookmark>();
            }
            var utc = time.ToUniversalTime();
            return (await manager.GetBookmarksAsync())
                .Where(b => b.DataSourceID == dataSourceId && DateTime.TryParse(b.Time, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var t) &&
                            Math.Abs((t - utc).TotalSeconds) < 1)
                .ToList();
        }

        public Task<SaveBookmarkResultType> Add(string dataSourceId, string systemId, string name, string description, string groupId, DateTime time, bool isPrivate,
            DateTime? lockStart, DateTime? lockEnd)
        {
            var manager = Manager(systemId);
            return manager == null
                ? Task.FromResult(SaveBookmarkResultType.RequestNotProcessable)
                : manager.AddBookmarkAsync(dataSourceId, name, description, groupId, time, isPrivate, lockStart, lockEnd);
        }

        public ObservableResult<ISerBookmark> Refresh()
        {
            return new ObservableResult<ISerBookmark>(LoadAll());
        }

        private async Task<IList<ISerBookmark>> LoadAll()
        {
            var all = new List<ISerBookmark>();
            foreach (var system in _connectionStore.GetConnectedSystems().Where(s => s.BookmarkManager != null))
            {
                all.AddRange(await system.BookmarkManager.GetBookmarksAsync());
            }
            return all;
        }

        private ISerBookmarkManager Manager(string systemId)
        {
            var system = systemId == null ? _connectionStore.GetConnectedSystems().FirstOrDefault() : _connectionStore.GetSystem(systemId);
            return system?.BookmarkManager;
        }
    }
}
