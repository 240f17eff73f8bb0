/*
 * Keeps a local list of bookmarks in step with the server repository and lets callers add, edit,
 * lock, delete and thumbnail them. LoadBookmarks clears the list and subscribes to a paged
 * refresh, mapping each server bookmark into a BookmarkModel and recording its owner; completion
 * or error clears IsLoading and sends BookmarksLoadedMessage. Add, edit and delete requests go to
 * the repository or the bookmark's server object first, and the local list is patched only after
 * the server reports success. Server events routed through HandleBookmarkEventAsync add, refresh
 * or remove list entries by id. The Bookmarks collection is locked through its SynchronizeRoot,
 * and logoff cancels any load and clears both the list and the owner set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Disposables;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using GalaSoft.MvvmLight.Messaging;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Messages;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces;
using Dranetia.Serenity.Transport;
using Dranetia.Serenity.Utils;
using Dranetia.Phoenix.Interfaces.User;
using Dranetia.Phoenix.Common.Paging;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Login;
using Dranetia.Phoenix.UI.Core;

namespace Dranetia.Phoenix.UI.Playback.Managers
{
    /// <summary>
    /// Repository, Messenger and Set are not declared in this class, so they come from
    /// SeManagerBase or its ancestors.
    /// </summary>
    public class BookmarkManager : SeManagerBase, IBookmarkManager
    {
        /// <summary>
        /// Key in an event's Properties that holds the bookmark id; events without it are logged
        /// and ignored.
        /// </summary>
        private const string BOOKMARK_ID_EVENT_KEY = "bookmark_id";
        /// <summary>
        /// Width passed to GetSnapShotAsync when a bookmark thumbnail is fetched.
        /// </summary>
        private const int BOOKMARK_THUMBNAIL_WIDTH = 350;

        private readonly ISecurityManager _securityManager;
        private readonly IClipManager _clipManager;
        /// <summary>
        /// Set of OwnerUpn values seen in the list; HashSet drops duplicates, so each owner appears
        /// once however many bookmarks it has.
        /// </summary>
        private readonly HashSet<string> _owners = new HashSet<string>();
        /// <summary>
        /// Cached delete permission; null until GetHasDeleteBookmarkPermissionAsync computes it,
        /// and reset to null on logoff.
        /// </summary>
        private bool? _hasDeleteBookmarkPermission;
        private bool _isLoading;
        /// <summary>
        /// Subscription of the current refresh; it starts as Disposable.Empty so
        /// CancelLoadingBookmarks can dispose it before any load has begun.
        /// </summary>
        private IDisposable _loadingSubscription = System.Reactive.Disposables.Disposable.Empty;

        /// <summary>
        /// Static, so it counts snapshots obtained by every instance; it grows by one per thumbnail
        /// created.
        /// </summary>
        private static int NUM_CREATED = 0;

        public BookmarkManager(ISecurityManager securityManager, IClipManager clipManager, IMessenger messenger) :
            base(securityManager, messenger)
        {
            _securityManager = securityManager;
            _clipManager = clipManager;
            Bookmarks = new RangedBatchedObservableCollection<BookmarkModel>();
        }

        public RangedBatchedObservableCollection<BookmarkModel> Bookmarks { get; }
        /// <summary>
        /// Explicit interface member that hands out the same collection typed as
        /// ObservableCollection.
        /// </summary>
        System.Collections.ObjectModel.ObservableCollection<BookmarkModel> IBookmarkManager.Bookmarks => Bookmarks;

        public bool IsLoading
        {
            get => _isLoading;
            private set => Set(ref _isLoading, value, nameof(IsLoading));
        }
        public string UserName => _securityManager.SerUser?.Name;
        public HashSet<string> Owners => _owners;

        /// <summary>
        /// Clears the list and owners, starts a repository refresh and fills the list page by page
        /// as the observable emits.
        /// </summary>
        public void LoadBookmarks(CancellationToken cancelToken)
        {
            // A token that is already cancelled returns here, leaving the current list untouched.
            if (cancelToken.IsCancellationRequested)
                return;

            // Cancelling the token later disposes whichever subscription is current at that
            // moment, stopping further pages.
            cancelToken.Register(CancelLoadingBookmarks);

            lock (Bookmarks.SynchronizeRoot)
            {
                // The previous load is disposed before clearing, so pages from an older refresh
                // are not appended to the new list.
                CancelLoadingBookmarks();
                IsLoading = true;

                Bookmarks.Clear();
                Owners.Clear();
                var resultsGrp = Repository.Bookmarks.Refresh();
                _loadingSubscription = resultsGrp.Observable.Subscribe(page =>
                {
                    // The token is checked per page and again per item, so a cancel can stop a
                    // page part way through.
                    if (cancelToken.IsCancellationRequested)
                        return;

                    // Adds for one page are made inside DeferNotification's scope, so notification
                    // is held until the whole page is added.
                    using (Bookmarks.DeferNotification())
                    {
                        // Monitor locks are reentrant, so taking SynchronizeRoot here works even
                        // if the page arrives while the outer lock is still held on this thread.
                        lock (Bookmarks.SynchronizeRoot)
                        {
                            foreach (var bookmark in page.Data.Select(MapSerBookmark))
                            {
                                if (cancelToken.IsCancellationRequested) { return; }
                                Bookmarks.Add(bookmark);
                                RecordOwner(bookmark);
                            }
                        }
                    }

                }, ex =>
                {
                    // The error path logs and then, unless cancelled, ends the load exactly as
                    // completion does, so listeners still get BookmarksLoadedMessage.
                    Log.WarnException(ex);
                    if (cancelToken.IsCancellationRequested)
                        return;
                    IsLoading = false;
                    Messenger.Send(new BookmarksLoadedMessage());
                }, () =>
                {
                    if (cancelToken.IsCancellationRequested)
                        return;
                    // IsLoading only goes back to false, and BookmarksLoadedMessage is only sent,
                    // when the refresh completes or fails without a cancel.
                    IsLoading = false;
                    Messenger.Send(new BookmarksLoadedMessage());
                });
            }
        }

        /// <summary>
        /// Disposing and resetting to Empty makes repeated calls harmless; IsLoading is left as it
        /// was.
        /// </summary>
        public void CancelLoadingBookmarks()
        {
            _loadingSubscription.Dispose();
            _loadingSubscription = System.Reactive.Disposables.Disposable.Empty;
        }

        /// <summary>
        /// On logoff the cached delete permission is dropped and the load is stopped before the
        /// list and owners are cleared; any exception is logged so base.OnUserLoggedOff still runs.
        /// </summary>
        protected override void OnUserLoggedOff(UserLogoffMessage msg)
        {
            _hasDeleteBookmarkPermission = null;
            try
            {
                lock (Bookmarks.SynchronizeRoot)
                {
                    CancelLoadingBookmarks();
                    Bookmarks.Clear();
                    Owners.Clear();
                }
            }
            catch (Exception ignore) {
                Log.WarnException(ignore);
            }
            base.OnUserLoggedOff(msg);
        }

        public Task<bool> GetHasAddBookmarkPermissionAsync(bool useCache = false, string systemId = null, string dataSourceId = null)
        {
            return Repository.Bookmarks.HasAddBookmarkPermission(useCache, systemId, dataSourceId);
        }

        public Task<bool> GetHasAddPrivateBookmarkPermissionAsync(bool useCache = false, string systemId = null)
        {
            return Repository.Bookmarks.HasAddPrivateBookmarkPermission(useCache, systemId);
        }

        /// <summary>
        /// Derived from the loaded list rather than the repository: if any non-temporary bookmark
        /// exists, the result is whether any bookmark has CanDelete; otherwise the last cached
        /// value is returned, or false if none was ever computed. For example, after logoff with an
        /// empty list the result is false.
        /// </summary>
        public Task<bool> GetHasDeleteBookmarkPermissionAsync(bool useCache, string systemId)
        {
            if (Bookmarks.Any(bm => !bm.IsTemporary))
            {
                _hasDeleteBookmarkPermission = Bookmarks.Any(bm => bm.CanDelete);
            }

            return Task.FromResult(_hasDeleteBookmarkPermission.GetValueOrDefault());
        }

        public Task<bool> GetHasLockBookmarkPermissionAsync(bool useCache, string systemId)
        {
            return Repository.Bookmarks.HasLockBookmarkPermission(useCache, systemId);
        }

        /// <summary>
        /// Sends the add to the repository, then on Saved looks up the created bookmark by system,
        /// data source and time and puts the model into the list.
        /// </summary>
        public async Task<SaveBookmarkResultType> SendAddBookmarkRequest(BookmarkModel bookmark)
        {
            DateTime? lockStart = null;
            DateTime? lockEnd = null;
            var bookmarkTime = bookmark.Time;

            // Lock start and end are sent only for a locked bookmark; otherwise both go as null.
            if (bookmark.Lock?.IsLocked == true)
            {
                lockStart = bookmark.Lock.TimeRange?.Start;
                lockEnd = bookmark.Lock.TimeRange?.End;
            }

            var result = await Repository.Bookmarks.Add(
                bookmark.DataSourceId,
                bookmark.SystemId,
                bookmark.Name,
                bookmark.Description,
                bookmark.GroupId,
                bookmarkTime,
                bookmark.IsPrivate,
                lockStart,
                lockEnd);

            if (result == SaveBookmarkResultType.Saved)
            {
                // The lookup is by time, so it can return several bookmarks; the first whose id is
                // not yet in the list is taken as the new one.
                var serBookmarks = await Repository.Bookmarks.GetBookmarkAsync(bookmark.SystemId, bookmark.DataSourceId, bookmarkTime);

                if (serBookmarks.Count > 0)
                {
                    foreach (var serBookmark in serBookmarks)
                    {
                        var serDataSource = await Repository.DataSources.GetDataSourceAsync(serBookmark.DataSourceID);
                        // The data source is awaited outside the lock because await is not allowed
                        // inside a lock block.
                        lock (Bookmarks.SynchronizeRoot)
                        {
                            // An entry may already exist if a bookmark_added event got here first;
                            // in that case the model is not added again.
                            if (!Bookmarks.Any(b => b.Id == serBookmark.Id))
                            {
                                bookmark.SerBookmark = serBookmark;
                                bookmark.SerDataSource = serDataSource;
                                Bookmarks.Add(bookmark);
                                RecordOwner(bookmark);
                                break;
                            }
                        }
                    }

                    // When every returned id was already listed, the model still gets a server
                    // object, the first result, though it is not added to the list.
                    if (bookmark.SerBookmark == null)
                        bookmark.SerBookmark = serBookmarks.First();
                }
                else
                {
                    // The Saved result is still returned even though the new bookmark could not be
                    // found.
                    Log.Warn("Could not get newly added bookmark from the system.");
                }
            }

            return result;
        }

        /// <summary>
        /// Removes the bookmark on the server, then drops every local entry with the same id
        /// (case-insensitive) and rebuilds Owners. Any exception, including a null SerBookmark, is
        /// logged and gives false.
        /// </summary>
        public async Task<bool> DeleteBookmarkAsync(BookmarkModel bookmarkModel)
        {
            try
            {
                var success = await bookmarkModel.SerBookmark.DeleteAsync();
                if (success)
                {
                    lock (Bookmarks.SynchronizeRoot)
                        Bookmarks.RemoveAll(b => string.Equals(b.Id, bookmarkModel.Id, StringComparison.CurrentCultureIgnoreCase));
                    RefreshOwners();
                }
                return success;
            }
            catch (Exception ex)
            {
                Log.Error("Could not delete bookmark", ex);
            }

            return false;
        }

        /// <summary>
        /// Saves lock changes first, then name and description; a failed lock save returns
        /// LockFailed without touching the other fields.
        /// </summary>
        public async Task<SaveBookmarkResultType> EditBookmarkAsync(BookmarkModel bookmarkModel)
        {
            var result = SaveBookmarkResultType.SaveFailed;
            if (bookmarkModel?.SerBookmark == null)
                return result;

            // Original values are kept so the server object can be rolled back if SaveAsync fails.
            var origName = bookmarkModel.SerBookmark.Name;
            var origDescription = bookmarkModel.SerBookmark.Description;

            if (bookmarkModel.Lock?.IsDirty == true)
            {
                result = await EditBookmarkLockAsync(bookmarkModel);
                if (result != SaveBookmarkResultType.Saved)
                {
                    return result;
                }

                // When only the lock changed, the second save is skipped and the list entry is
                // updated from the model.
                if (!bookmarkModel.IsDirty)
                {
                    UpdateCachedBookmark(bookmarkModel); // Need to update cached bookmark since values are no longer dirty
                    return result;
                }
            }
            // The server object is changed before SaveAsync because that object is what gets sent;
            // it is restored below on failure.
            bookmarkModel.SerBookmark.Name = bookmarkModel.Name;
            bookmarkModel.SerBookmark.Description = bookmarkModel.Description;

            Log.Debug($"Saving {bookmarkModel.SerBookmark}...");
            var response = await bookmarkModel.SerBookmark.SaveAsync();
            if (response.IsSuccess)
            {
                UpdateCachedBookmark(bookmarkModel);
                return SaveBookmarkResultType.Saved;
            }

            bookmarkModel.SerBookmark.Name = origName;
            bookmarkModel.SerBookmark.Description = origDescription;

            return SaveBookmarkResultType.SaveFailed;
        }

        /// <summary>
        /// Finds the list entry whose id matches the server object's (ordinal, case-sensitive) and
        /// copies name, description, group and lock onto it; returns whether one was found.
        /// </summary>
        private bool UpdateCachedBookmark(BookmarkModel bookmarkModel)
        {
            var cachedBookmark = Bookmarks.FirstOrDefault(bm => string.Equals(bm.Id, bookmarkModel.SerBookmark.Id));
            if (cachedBookmark != null)
            {
                cachedBookmark.Name = bookmarkModel.Name;
                cachedBookmark.Description = bookmarkModel.Description;
                cachedBookmark.GroupId = bookmarkModel.GroupId;
                cachedBookmark.Lock = bookmarkModel.Lock;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Writes the model's lock state to the server lock object and saves it, restoring the old
        /// values if the save fails.
        /// </summary>
        private async Task<SaveBookmarkResultType> EditBookmarkLockAsync(BookmarkModel bookmarkModel)
        {
            if (bookmarkModel?.Lock == null || !bookmarkModel.Lock.IsDirty)
                return SaveBookmarkResultType.Saved;

            var serLock = bookmarkModel.SerBookmark?.Lock;
            if (serLock == null)
            {
                Log.Warn("null SerBookmarkLock");
                return SaveBookmarkResultType.LockFailed;
            }

            var origEnabled = serLock.Enabled;
            var origStartTime = serLock.StartTime;
            var origEndTime = serLock.EndTime;
            // Each string is null when the range or that endpoint is missing.
            var startTimeStr = bookmarkModel.Lock.TimeRange?.Start?.ToSerenityUTCString();
            var endTimeStr = bookmarkModel.Lock.TimeRange?.End?.ToSerenityUTCString();

            // No request is sent when both the enabled flag and the time range already match the
            // server. A null stored time always sends the request. DateTime.Parse throws if a
            // stored time can't be parsed.
            if (bookmarkModel.IsLocked == origEnabled
                && origStartTime != null && origEndTime != null
                && new DateTimeRangeNullable(DateTime.Parse(origStartTime), DateTime.Parse(origEndTime)).Equals(bookmarkModel.Lock.TimeRange))
            {
                return SaveBookmarkResultType.Saved;
            }

            // Enabled is always written, while times are written only when present, so an unlock
            // keeps the stored times.
            serLock.Enabled = bookmarkModel.Lock.IsLocked;

            // Only update these if they aren't null. Since we don't fully load
            // times from Serenity, there may not be values.
            if (!string.IsNullOrEmpty(startTimeStr))
            {
                serLock.StartTime = startTimeStr;
            }

            if (!string.IsNullOrEmpty(endTimeStr))
            {
                serLock.EndTime = endTimeStr;
            }

            // On failure all three lock fields are put back so the server object matches what the
            // server still holds.
            var response = await serLock.SaveAsync();
            if (!response.IsSuccess)
            {
                Log.Debug($"Failed to Edit {serLock}");
                // Revert back to previous values
                serLock.Enabled = origEnabled;
                serLock.StartTime = origStartTime;
                serLock.EndTime = origEndTime;
                return SaveBookmarkResultType.LockFailed;
            }

            return SaveBookmarkResultType.Saved;
        }

        /// <summary>
        /// Fills in the data source and links the audio and metadata bookmarks of the same group; a
        /// model with no GroupId gets nothing loaded. Exceptions are logged, not thrown.
        /// </summary>
        public async Task LoadLazyPropertiesAsync(BookmarkModel bookmarkModel)
        {
            try
            {
                if (string.IsNullOrEmpty(bookmarkModel?.GroupId))
                {
                    return;
                }

                var dataSource = await _securityManager.Repository.DataSources.GetDataSourceAsync(bookmarkModel.DataSourceId, bookmarkModel.SystemId);
                if (dataSource != null)
                {
                    bookmarkModel.SerDataSource = dataSource;
                }

                // The first bookmark in the list with the same GroupId and the right kind is
                // linked; none leaves the property null.
                if (bookmarkModel.AudioLockIsMissing)
                {
                    bookmarkModel.AudioBookmark = Bookmarks.FirstOrDefault(bm => bm.IsAudio && string.Equals(bookmarkModel.GroupId, bm.GroupId));
                }

                if (bookmarkModel.MetadataLockIsMissing)
                {
                    bookmarkModel.MetadataBookmark = Bookmarks.FirstOrDefault(bm => bm.IsMetadata && string.Equals(bookmarkModel.GroupId, bm.GroupId));
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
        }

        /// <summary>
        /// Deletes the audio and metadata bookmarks sharing the video bookmark's group; with no
        /// group there is nothing to delete and true is returned.
        /// </summary>
        public async Task<bool> DeleteAssociatedNonVideoLocksAsync(BookmarkModel videoBookmark)
        {
            if (string.IsNullOrEmpty(videoBookmark?.GroupId))
            {
                return true;
            }

            var success = true;

            try
            {
                // ToList takes a copy because DeleteBookmarkAsync removes entries from Bookmarks
                // while the loop runs.
                var nonVideoLocksToDelete = Bookmarks.Where(bm => (bm.IsAudio || bm.IsMetadata) && string.Equals(bm.GroupId, videoBookmark.GroupId) && !string.Equals(bm.Id, videoBookmark.Id)).ToList();
                Log.Debug($"Found {nonVideoLocksToDelete.Count} matching audio bookmarks");

                // delete any matching audio locks
                foreach (var audioLock in nonVideoLocksToDelete)
                {
                    // A failure on one lock marks the result false but the loop goes on to try the
                    // rest.
                    try
                    {
                        if (!await DeleteBookmarkAsync(audioLock))
                        {
                            Log.Warn($"Failed to delete audio lock \"{audioLock}\"");
                            success = false;
                        }
                    }
                    catch (Exception e)
                    {
                        Log.DebugException(e);
                        success = false;
                    }
                }

                // The links on the video bookmark are cleared only when every delete succeeded.
                if (success)
                {
                    videoBookmark.AudioBookmark = null;
                    videoBookmark.MetadataBookmark = null;
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
                return false;
            }

            return success;
        }

        /// <summary>
        /// Returns null for a null model or when no data source is given or stored, the current
        /// thumbnail when no reload is needed, and otherwise a new snapshot from a clip around the
        /// bookmark time.
        /// </summary>
        public async Task<BitmapSource> GetBookmarkThumbnailAsync(BookmarkModel bookmarkModel, ISerDataSource dataSource = null)
        {
            BitmapSource thumbnail = null;
            if (bookmarkModel == null)
            {
                return null;
            }

            if (dataSource == null)
            {
                dataSource = bookmarkModel.SerDataSource;
                if (dataSource == null)
                    return null;
            }

            if (!bookmarkModel.ThumbnailNeedsReload())
            {
                return bookmarkModel.Thumbnail;
            }

            var thumbnailTime = bookmarkModel.Time;
            try
            {
                bookmarkModel.IsLoadingThumbnail = true;

                if (dataSource != null)
                {
                    // For a bookmark at 10:00:00 the clips searched run from 09:59:00 to 10:01:00.
                    TimeSpan delta = TimeSpan.FromMinutes(1);
                    var clips = await _clipManager.GetClipsAsync(dataSource, thumbnailTime - delta, thumbnailTime + delta );
                    // Clips are tried in order and the first non-null snapshot wins.
                    foreach (var clip in clips)
                    {
                        thumbnail = await clip.SerClip.GetSnapShotAsync(thumbnailTime, BOOKMARK_THUMBNAIL_WIDTH);
                        if (thumbnail != null)
                        {
                            ++NUM_CREATED;
                            break;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }
            finally
            {
                // The model's thumbnail and timestamp change only when a snapshot was obtained,
                // and IsLoadingThumbnail is reset even after an exception.
                if (thumbnail != null)
                {
                    // A frozen WPF bitmap is read-only and can be used from threads other than the
                    // one that created it.
                    if (!thumbnail.IsFrozen && thumbnail.CanFreeze)
                    {
                        thumbnail.Freeze();
                    }

                    bookmarkModel.Thumbnail = thumbnail;
                    bookmarkModel.ThumbnailTimestamp = thumbnailTime;
                }

                bookmarkModel.IsLoadingThumbnail = false;
            }

            return thumbnail;
        }

        /// <summary>
        /// Looks up the bookmark's data source among the repository's loaded resources by id; if
        /// none matches, a warning is logged and the model is built with a null data source.
        /// </summary>
        private BookmarkModel MapSerBookmark(ISerBookmark serBookmark)
        {
            var serDataSource = Repository.DataSources.Resources.FirstOrDefault(d => d.ID == serBookmark.DataSourceID);
            if (serDataSource == null)
            {
                Log.Warn("No datasource found for bookmark " + serBookmark.Id);
            }
            return new BookmarkModel(serBookmark, serDataSource);
        }
        /// <summary>
        /// Reads the bookmark id from the event and, by Situation_Type, adds, refreshes or removes
        /// the local entry; unknown types are ignored.
        /// </summary>
        public async Task HandleBookmarkEventAsync(ISerEvent bookmarkEvent)
        {
            if (bookmarkEvent == null || !bookmarkEvent.Properties.TryGetValue(BOOKMARK_ID_EVENT_KEY, out var idObject))
            {
                Log.Warn($"Unable to update bookmark from event {bookmarkEvent}");
                return;
            }

            // A missing, null or blank id value ends handling without a log message.
            var bookmarkId = idObject?.ToString();
            if (string.IsNullOrWhiteSpace(bookmarkId))
            {
                return;
            }

            Log.Debug($"{bookmarkEvent.Situation_Type}: \"{bookmarkId}\"");
            switch (bookmarkEvent.Situation_Type)
            {
                case "system/bookmark_added":
                    await AddOrUpdateBookmark(bookmarkId, bookmarkEvent);
                    break;
                case "system/bookmark_modified":
                case "system/bookmark_lock_enabled":
                case "system/bookmark_lock_modified":
                case "system/bookmark_lock_disabled":
                    await UpdateExistingBookmark(bookmarkId, bookmarkEvent);
                    break;
                case "system/bookmark_removed":
                    RemoveBookmark(bookmarkId);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Removes every entry whose id matches case-insensitively, the same comparison
        /// DeleteBookmarkAsync uses.
        /// </summary>
        void RemoveBookmark(string bookmarkId)
        {
            lock (Bookmarks.SynchronizeRoot)
            {
                Bookmarks.RemoveAll(b => string.Equals(b.Id, bookmarkId, StringComparison.CurrentCultureIgnoreCase));
            }
        }

        /// <summary>
        /// Fetches the bookmark from the server after a one-second wait, then adds it if its id is
        /// not listed or swaps in the fresh server object if it is.
        /// </summary>
        async Task AddOrUpdateBookmark(string bookmarkId, ISerEvent bookmarkEvent)
        {
            if (string.IsNullOrWhiteSpace(bookmarkId))
            {
                return;
            }

            await Task.Delay(1000);
            var serBookmark = await Repository.Bookmarks.GetBookmarkAsync(bookmarkId, bookmarkEvent.SystemId);
            if (serBookmark == null)
            {
                Log.Debug("unable to retrieve bookmark with id " + bookmarkId);
                return;
            }

            BookmarkModel matchingBookmark = null;

            lock (Bookmarks.SynchronizeRoot)
            {
                // Ids are compared with ==, which is ordinal and case-sensitive, unlike
                // RemoveBookmark.
                matchingBookmark = Bookmarks.FirstOrDefault(b => b.Id == bookmarkId);
                if (matchingBookmark == null)
                {
                    var newBookmark = MapSerBookmark(serBookmark);
                    Bookmarks.Add(newBookmark);
                    RecordOwner(newBookmark);
                    // Returning inside the lock ends the method, so the update below runs only for
                    // an existing entry.
                    return;
                }
            }
            

            Log.Debug($"Updating {matchingBookmark} with {serBookmark}");
            // The server object is replaced outside the lock.
            matchingBookmark.SerBookmark = serBookmark;
            
        }

        /// <summary>
        /// Like AddOrUpdateBookmark but never adds: an id not in the list leaves the list
        /// unchanged.
        /// </summary>
        async Task UpdateExistingBookmark(string bookmarkId, ISerEvent bookmarkEvent)
        {
            if (string.IsNullOrWhiteSpace(bookmarkId))
            {
                return;
            }

            await Task.Delay(1000);
            var refreshedBookmark = await Repository.Bookmarks.GetBookmarkAsync(bookmarkId, bookmarkEvent.SystemId);
            if (refreshedBookmark == null)
            {
                Log.Debug("unable to retrieve bookmark with id " + bookmarkId);
                return;
            }

            BookmarkModel matchingBookmark = null;
            
            lock (Bookmarks.SynchronizeRoot)
            {
                matchingBookmark = Bookmarks.FirstOrDefault(bm => string.Equals(bm.Id, bookmarkId));
            }

            if (matchingBookmark != null)
            {
                Log.Debug($"Updating {matchingBookmark} with {refreshedBookmark}");
                matchingBookmark.SerBookmark = refreshedBookmark;
            }
        }

        /// <summary>
        /// Adds the bookmark's OwnerUpn to Owners unless it is null or empty.
        /// </summary>
        private void RecordOwner(BookmarkModel bookmark)
        {
            var owner = bookmark.OwnerUpn;
            if (!owner.IsNullOrEmpty())
            {
                Owners.Add(owner);
            }
        }
        
        /// <summary>
        /// Rebuilds Owners from scratch from the current list, so owners whose last bookmark was
        /// removed drop out.
        /// </summary>
        private void RefreshOwners()
        {
            Owners.Clear();
            foreach (var bookmark in Bookmarks)
            {
                RecordOwner(bookmark);
            }
        }
    }
}
