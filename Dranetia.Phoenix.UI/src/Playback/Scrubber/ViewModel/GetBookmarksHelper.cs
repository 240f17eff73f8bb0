/*
 * Keeps the view model's Bookmarks dictionary in step with the bookmark manager's collection,
 * limited to the current time range and data source. Setup creates a filtered ListCollectionView
 * on the dispatcher and subscribes to its changes and to the data source's temporary bookmarks.
 * Cleanup undoes both subscriptions and stops the delayers. Range, visibility and data source
 * changes take a new snapshot of the range and refresh the view. The view's add, remove and reset
 * events are applied to the dictionary, followed by a delayed BookmarksCollectionChanged call on
 * the view model.
 */
using System;
using System.Collections.Specialized;
using System.Windows.Data;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;

namespace Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel
{
    public class GetBookmarksHelper : ScrubberViewModelUIHelper
    {
        /// <summary>
        /// Guards Setup and Cleanup, so repeated calls neither subscribe twice nor unsubscribe
        /// twice.
        /// </summary>
        private bool _setup;
        private readonly IBookmarkManager _bookmarkManager;
        private readonly IDispatcher _dispatcher;
        // These are copied here at the start of a request so we can check the bookmark collection
        // while we are retrieving the bookmarks.
        private DateTime _currentStartRange;
        private DateTime _currentEndRange;

        /// <summary>
        /// Refresh requests go through this 500 ms delayer unless RefreshBookmarks is called with
        /// delay set to false.
        /// </summary>
        private readonly ActionDelayer _requestBookmarksForCurrentRangeDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(500));
        private readonly ActionDelayer _notifyCollectionChangedDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(1000), withMax: true);

        #region Bookmark Filter after it's modified
        /// <summary>
        /// Stored so the temporary-bookmark handler is detached from the same instance it was
        /// attached to, even after ViewModel.DataSourceViewModel changes.
        /// </summary>
        private DataSourceViewModelBase _dataSourceViewModel;
        private ListCollectionView _bookmarksView;
        #endregion

        public GetBookmarksHelper(PlaybackScrubberV2ViewModel viewModel, IBookmarkManager bookmarkManager, IDispatcher dispatcher)
            : base(viewModel)
        {
            _dispatcher = dispatcher;
            _bookmarkManager = bookmarkManager;
        }

        public void Setup()
        {
            if (!_setup)
            {
                _dispatcher.Dispatch(() =>
                {
                    _bookmarksView = new ListCollectionView(_bookmarkManager.Bookmarks);
                    // Before the first range request, both snapshot fields are DateTime.MinValue.
                    // Any bookmark later than that therefore fails the range test, and its lock
                    // start fails the overlap test too, so the view starts out empty.
                    _bookmarksView.Filter = OnFilter;
                    ((INotifyCollectionChanged)_bookmarksView).CollectionChanged += BookmarksView_CollectionChanged;
                });

                _dataSourceViewModel = ViewModel.DataSourceViewModel;
                if (_dataSourceViewModel != null)
                {
                    _dataSourceViewModel.TemporaryBookmarks.CollectionChanged += TemporaryBookmarks_CollectionChanged;
                }

                _setup = true;
            }
        }

        /// <inheritdoc />
        public override void Cleanup()
        {
            // Pending delayed actions are stopped before the handlers are unsubscribed.
            if (_setup)
            {
                _requestBookmarksForCurrentRangeDelayer.Stop();
                _notifyCollectionChangedDelayer.Stop();

                if (_dataSourceViewModel != null)
                {
                    _dataSourceViewModel.TemporaryBookmarks.CollectionChanged -= TemporaryBookmarks_CollectionChanged;
                    _dataSourceViewModel = null;
                }

                _dispatcher.Dispatch(() =>
                {
                    if (_bookmarksView != null)
                    {
                        ((INotifyCollectionChanged)_bookmarksView).CollectionChanged -= BookmarksView_CollectionChanged;
                        // Clearing Filter detaches OnFilter from the view. The view itself stays
                        // referenced, and a later Setup builds a new one.
                        _bookmarksView.Filter = null;
                    }
                });

                _setup = false;
            }
        }

        /// <summary>
        /// Does nothing while the scrubber is hidden. IsVisibleChanged calls this again, so a
        /// refresh happens once the scrubber becomes visible.
        /// </summary>
        private void RefreshBookmarks(bool delay = true)
        {
            if (ViewModel.IsVisible)
            {
                if (delay)
                {
                    _requestBookmarksForCurrentRangeDelayer.Execute(RequestBookmarksForCurrentRange);
                }
                else
                {
                    RequestBookmarksForCurrentRange();
                }
            }
        }

        /// <summary>
        /// Takes a snapshot of the range on the calling thread, then refreshes the view on the
        /// dispatcher, which runs OnFilter again against that snapshot. When live is inside the
        /// viewport the end is LiveTime, not EndRange. Exceptions are logged at debug level and not
        /// rethrown.
        /// </summary>
        private void RequestBookmarksForCurrentRange()
        {
            try
            {
                _currentStartRange = ViewModel.StartRange;
                if (ViewModel.IsLiveAreaWithinViewPort)
                {
                    _currentEndRange = ViewModel.LiveTime;
                }
                else
                {
                    _currentEndRange = ViewModel.EndRange;
                }

                _dispatcher.InvokeAsync(() =>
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
            catch (Exception ex)
            {
                Log.DebugException(ex);
            }
        }

        public void RangeChanged() => RefreshBookmarks();

        public void DataSourceModelChanged()
        {
            if (_dataSourceViewModel != null)
            {
                _dataSourceViewModel.TemporaryBookmarks.CollectionChanged -= TemporaryBookmarks_CollectionChanged;
            }

            _dataSourceViewModel = ViewModel.DataSourceViewModel;

            if (_dataSourceViewModel != null)
            {
                _dataSourceViewModel.TemporaryBookmarks.CollectionChanged += TemporaryBookmarks_CollectionChanged;
            }

            RefreshBookmarks();
        }

        public void IsVisibleChanged() => RefreshBookmarks();

        /// <summary>
        /// Temporary-bookmark changes refresh at once, bypassing the 500 ms delayer.
        /// </summary>
        private void TemporaryBookmarks_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RefreshBookmarks(false);
        }

        /// <summary>
        /// Applies the filtered view's changes to ViewModel.Bookmarks, keyed by Id. Duplicate adds
        /// and missing removes are logged instead of thrown.
        /// </summary>
        private void BookmarksView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        foreach (BookmarkModel bookmarkModel in e.NewItems)
                        {
                            if (!ViewModel.Bookmarks.TryAdd(bookmarkModel.Id, bookmarkModel))
                            {
                                Log.DebugFormat1("failed to add bookmark with Id {0}", bookmarkModel.Id);
                                // Ensure latest lock information is applied
                                if (ViewModel.Bookmarks.ContainsKey(bookmarkModel.Id))
                                {
                                    // An entry with the same Id is replaced by the incoming model.
                                    ViewModel.Bookmarks[bookmarkModel.Id] = bookmarkModel;
                                }
                            }
                        }

                        break;
                    }

                case NotifyCollectionChangedAction.Remove:
                    {
                        foreach (BookmarkModel bookmarkModel in e.OldItems)
                        {
                            if (!ViewModel.Bookmarks.TryRemove(bookmarkModel.Id, out _))
                            {
                                Log.DebugFormat1("failed to remove bookmark with Id {0}", bookmarkModel.Id);
                            }
                        }

                        break;
                    }

                case NotifyCollectionChangedAction.Reset:
                    {
                        // Reset rebuilds the dictionary from every item currently in the view,
                        // which is only the filtered set.
                        ViewModel.Bookmarks.Clear();
                        foreach (BookmarkModel bookmarkModel in _bookmarksView)
                        {
                            if (!ViewModel.Bookmarks.TryAdd(bookmarkModel.Id, bookmarkModel))
                            {
                                Log.DebugFormat1("failed to add bookmark with Id {0}", bookmarkModel.Id);
                            }
                        }

                        break;
                    }

                default:
                    {
                        // Replace and Move land here. They are logged but not applied to the
                        // dictionary.
                        Log.WarnFormat1("Unhandled case: {0}", e.Action);
                        break;
                    }
            }

            // Runs after every action, including unhandled ones.
            _notifyCollectionChangedDelayer.Execute(() => ViewModel.BookmarksCollectionChanged());
        }

        /// <summary>
        /// Keeps a bookmark whose time falls inside the inclusive snapshot window. A bookmark
        /// outside the window is kept only if it is locked with a valid lock range that overlaps
        /// the window. For example, with a window of 10:00 to 10:05, a bookmark at 09:58 locked
        /// from 09:55 to 10:01 is kept, but the same bookmark unlocked is dropped. Items that are
        /// not BookmarkModel always pass.
        /// </summary>
        private bool OnFilter(object item)
        {
            BookmarkModel bookmarkModel = item as BookmarkModel;
            if (bookmarkModel is null)
            {
                return true;
            }

            if (bookmarkModel.Time < _currentStartRange || bookmarkModel.Time > _currentEndRange)
            {
                if (!bookmarkModel.IsLocked
                        || bookmarkModel.Lock?.TimeRange?.IsValid != true
                        || bookmarkModel.Lock.TimeRange.End < _currentStartRange
                        || bookmarkModel.Lock.TimeRange.Start > _currentEndRange)
                {
                    return false;
                }
            }

            // Reads the view model's current data source rather than _dataSourceViewModel. When it
            // is null, every bookmark is dropped.
            if (ViewModel.DataSourceViewModel is null || !ViewModel.DataSourceViewModel.HasDataSourceId(bookmarkModel.DataSourceId))
            {
                return false;
            }

            return true;
        }
    }
}
