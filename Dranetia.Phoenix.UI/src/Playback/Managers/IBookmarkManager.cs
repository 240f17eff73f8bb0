/*
 * Defines how bookmarks are loaded, edited and checked against permissions. Changes are reported
 * through INotifyPropertyChanged, alongside the observable Bookmarks collection and the IsLoading
 * flag. LoadBookmarks is synchronous and takes an optional CancellationToken, and
 * CancelLoadingBookmarks can stop loading. The four permission queries share an optional useCache
 * flag and an optional system id. Only the add query also takes a data source id.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    public interface IBookmarkManager : INotifyPropertyChanged
    {
        ObservableCollection<BookmarkModel> Bookmarks { get; }
        bool IsLoading { get; }
        string UserName { get; }
        HashSet<string> Owners { get; }
        Task<bool> GetHasAddBookmarkPermissionAsync(bool useCache = false, string systemId = null, string dataSourceId = null);
        Task<bool> GetHasAddPrivateBookmarkPermissionAsync(bool useCache = false, string systemId = null);
        Task<bool> GetHasDeleteBookmarkPermissionAsync(bool useCache = false, string systemId = null);
        Task<bool> GetHasLockBookmarkPermissionAsync(bool useCache = false, string systemId = null);
        /// <summary>
        /// Adding and editing both return a SaveBookmarkResultType, while deleting returns only a
        /// bool.
        /// </summary>
        Task<SaveBookmarkResultType> SendAddBookmarkRequest(BookmarkModel bookmark);
        Task<bool> DeleteBookmarkAsync(BookmarkModel bookmarkModel);
        Task<SaveBookmarkResultType> EditBookmarkAsync(BookmarkModel bookmarkModel);
        Task LoadLazyPropertiesAsync(BookmarkModel bookmarkModel);
        Task<bool> DeleteAssociatedNonVideoLocksAsync(BookmarkModel videoBookmark);
        Task<BitmapSource> GetBookmarkThumbnailAsync(BookmarkModel bookmarkModel, ISerDataSource dataSource = null);
        Task HandleBookmarkEventAsync(ISerEvent bookmarkEvent);
        void LoadBookmarks(CancellationToken cancelToken = default);
        void CancelLoadingBookmarks();
    }
}
