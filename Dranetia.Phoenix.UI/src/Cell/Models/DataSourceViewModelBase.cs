/*
 * Base view model for a playback data source. It holds the current clip time range, the clips
 * loaded for it, and a filtered view of the bookmark manager's bookmarks. Changing the range
 * through SetClipRange can start a background request. That request runs RequestClipsAsync, which
 * subclasses implement, then refreshes the bookmark filter. Bookmark view work always goes through
 * the dispatcher.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Phoenix.Common.Paging;

namespace Dranetia.Phoenix.UI.Cell.Models
{
    public abstract class DataSourceViewModelBase : SeViewModelBase
    {
        private readonly RangedBatchedObservableCollection<IClipModel> _clips;
        private readonly IBookmarkManager _bookmarkManager;
        protected readonly IClipManager _clipManager;
        private readonly SynchronizedObservableCollection<BookmarkModel> _temporaryBookmarks;
        protected readonly IDispatcher _dispatcher;
        private ListCollectionView _bookmarksView;
        /// <summary>
        /// A range with either end at DateTime.MinValue counts as unset, and no clips are requested
        /// for it.
        /// </summary>
        private DateTimeRange _clipRange = DateTimeRange.MinValue;


        public DataSourceViewModelBase(IBookmarkManager bookmarkManager, IClipManager clipManager, IDispatcher dispatcher)
        {
            _clips = RangedBatchedObservableCollection<IClipModel>.Create(dispatcher);
            _bookmarkManager = bookmarkManager;
            _clipManager = clipManager;

            _temporaryBookmarks = SynchronizedObservableCollection<BookmarkModel>.Create(dispatcher);
            _dispatcher = dispatcher;
            // The view is created inside the dispatcher callback, so Bookmarks returns null until
            // this callback has run.
            dispatcher.Dispatch(() =>
            {
                // With no manager bookmarks, the view wraps an empty list so Refresh and filtering
                // still work.
                _bookmarksView = new ListCollectionView(_bookmarkManager.Bookmarks ?? (IList)new List<BookmarkModel>());
                _bookmarksView.Filter = OnFilterBookmark;
            });


        }


        public DateTimeRange ClipRange
        {
            get { return _clipRange; }
            set
            {
                if (!_clipRange.Equals(value))
                {
                    _clipRange = value;

                    NotifyPropertyChanged(nameof(ClipRange));
                }
            }
        }

        public RangedBatchedObservableCollection<IClipModel> Clips{ get { return _clips; } }

        public ICollectionView Bookmarks{ get { return _bookmarksView; } }

        public ObservableCollection<BookmarkModel> TemporaryBookmarks { get { return _temporaryBookmarks; } }


        public abstract Task<IReadOnlyCollection<IClipModel>> RequestClipsAsync();

        /// <summary>
        /// Runs in the background from SetClipRange. Cancellation is logged at debug level and
        /// other errors as errors; neither is rethrown. Bookmarks are refreshed only after a
        /// request succeeds, so the filter matches the new range.
        /// </summary>
        private async Task TryUpdateRequestAsync()
        {
            if (ClipRange.Start == DateTime.MinValue || ClipRange.End == DateTime.MinValue)
            {
                return;
            }

            try
            {
                await RequestClipsAsync();
                RefreshBookmarks();
            }
            catch (TaskCanceledException exception)
            {
                Log.DebugException("Task cancelled while requesting clips.", exception);
            }
            catch(Exception exception)
            {
                Log.Error("Problem updating.", exception);
            }
        }

        /// <summary>
        /// Requests clips only when the range changed or onlyIfDirty is false. For example, with
        /// the range already 10:00–11:00, a call for 10:00–11:00 returns null without a request,
        /// while passing onlyIfDirty false requests again. The range field is written directly and
        /// ClipRange is announced manually. Null is also returned when either end is
        /// DateTime.MinValue. The result wraps the live Clips collection rather than copying it.
        /// </summary>
        public async Task<IReadOnlyCollection<IClipModel>> GetClipsAsync(DateTime startTime, DateTime endTime, bool onlyIfDirty = true)
        {
            var isDirty = false;
            if (!DateTime.Equals(_clipRange.Start, startTime) || !DateTime.Equals(_clipRange.End, endTime))
            {
                _clipRange = new DateTimeRange(startTime, endTime);
                NotifyPropertyChanged(nameof(ClipRange));

                isDirty = true;
            }

            if (isDirty || !onlyIfDirty)
            {
                if (ClipRange.Start == DateTime.MinValue || ClipRange.End == DateTime.MinValue)
                {
                    return null;
                }

                await RequestClipsAsync();
                return new ReadOnlyCollection<IClipModel>(Clips);
            }

            return null;
        }
 
        /// <summary>
        /// Clearing the filter and detaching the view stops the bookmark collection from holding
        /// this view model through the view.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();

            _dispatcher.Dispatch(() =>
            {
                if (_bookmarksView != null)
                {
                    _bookmarksView.Filter = null;
                    _bookmarksView.DetachFromSourceCollection();
                }
            });
        }

        public abstract Task<IClipModel> GetNextClipAsync(DateTime currentTime);

        public abstract Task<IClipModel> GetPreviousClipAsync(DateTime currentTime);

        protected void RefreshBookmarks()
        {
            _dispatcher.Dispatch(() =>
            {
                try
                {
                    _bookmarksView?.Refresh();
                }
                catch (Exception ex)
                {
                    Log.DebugException(ex);
                }
            });
        }

        /// <summary>
        /// Items that are not bookmarks always pass. A bookmark passes only if its time falls in
        /// the current clip range and its data source belongs to this view model.
        /// </summary>
        protected virtual bool OnFilterBookmark(object item)
        {
            if (!(item is BookmarkModel bookmark))
            {
                return true;
            }

            if (!_clipRange.Contains(bookmark.Time))
            {
                return false;
            }

            if(!HasDataSourceId(bookmark.DataSourceId))
            {
                return false;
            }

            return true;
        }

        public abstract bool HasDataSourceId(string dataSourceId);

        /// <summary>
        /// Passing updateClips false sets the range without starting a request; the sync view model
        /// does this before requesting each child itself. An unchanged range does nothing, even
        /// with updateClips true.
        /// </summary>
        public void SetClipRange(DateTimeRange clipRange, bool updateClips = true)
        {
            Log.Debug($@"{ClipRange} -> {clipRange}, {updateClips}");


            if (ClipRange != clipRange)
            {
                ClipRange = clipRange;

                if (updateClips)
                {
                    // Fire-and-forget: TryUpdateRequestAsync handles its own exceptions.
                    TryUpdateRequestAsync().RunAsync();
                }
            }
        }
    }
}
