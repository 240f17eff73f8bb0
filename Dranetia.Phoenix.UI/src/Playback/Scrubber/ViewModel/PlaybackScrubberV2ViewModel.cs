/*
 * Scrubber view model that hands clip, bookmark and thumbnail work to three helpers and holds the
 * state they share. Base-class events such as range, visibility and live-area changes are
 * forwarded to the helpers, mostly to re-check clip polling. The clip helper writes Clips through
 * the dispatcher, and the setter then raises change notification and updates whether a clip exists
 * at the position. A new DataSourceViewModel is passed to every helper, clips first. Thumbnail
 * checks and requests read Clips only, not pixel-search clips.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Interfaces;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Playback.Scrubber.ViewModel;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel
{
    /// <summary>
    /// For wiring references from ViewModel to View, you can just add them to underlying handlers
    /// like _getBookmarksHelper.
    /// </summary>
    public class PlaybackScrubberV2ViewModel : PlaybackScrubberBaseViewModel
    {
        /// <summary>
        /// Each helper is given this view model in the constructor and reads and writes its
        /// properties directly.
        /// </summary>
        protected readonly GetBookmarksHelper _getBookmarksHelper;
        protected readonly GetClipsHelper _getClipsHelper;
        protected readonly GetThumbnailsHelper _getThumbnailsHelper;

        /// <summary>
        /// Keyed by string; the bookmarks helper fills it and calls BookmarksCollectionChanged to
        /// notify the view.
        /// </summary>
        private readonly ConcurrentDictionary<string, BookmarkModel> _bookmarks = new ConcurrentDictionary<string, BookmarkModel>();

        protected DataSourceViewModelBase _dataSourceViewModel;
        protected IReadOnlyCollection<IClipModel> _clips;

        public PlaybackScrubberV2ViewModel(IBookmarkManager bookmarkManager, IClipManager clipManager, IDispatcher dispatcher, IUserPreferencesProvider userPreferencesProvider, bool isLiveTimerEnabled = true)
            : base(dispatcher, userPreferencesProvider, isLiveTimerEnabled)
        {
            _getBookmarksHelper = new GetBookmarksHelper(this, bookmarkManager, dispatcher);
            _getClipsHelper = new GetClipsHelper(this, clipManager);
            _getThumbnailsHelper = new GetThumbnailsHelper(this, dispatcher);
        }

        /// <summary>
        /// Only the bookmarks helper needs setup; the clip helper's timer starts later from
        /// UpdateRequestClipsTimerIsEnabled.
        /// </summary>
        public override void Setup(DependencyObject associatedView)
        {
            base.Setup(associatedView);
            _getBookmarksHelper.Setup();
        }

        /// <summary>
        /// Stops the clip helper's polling timer along with the bookmarks helper's work.
        /// </summary>
        public override void Cleanup()
        {
            base.Cleanup();
            _getBookmarksHelper.Cleanup();
            _getClipsHelper.Cleanup();
        }

        public override bool GetClipExistsAtPosition(DateTime position, string dataSourceId = null)
        {
            return _getClipsHelper.ClipExistsAtPosition(position, dataSourceId);
        }

        /// <summary>
        /// Helpers are told only while visible, so no clip or bookmark request is made here for a
        /// range changed while hidden.
        /// </summary>
        protected override void UpdateRange(DateTime rangeCenter)
        {
            base.UpdateRange(rangeCenter);
            if (IsVisible)
            {
                _getClipsHelper.RangeChanged();
                _getBookmarksHelper.RangeChanged();
            }
        }

        /// <summary>
        /// Compares by reference, so assigning the same list raises no notification.
        /// </summary>
        public IReadOnlyCollection<IClipModel> Clips
        {
            get => _clips;
            set
            {
                if (_clips != value)
                {
                    _clips = value;
                    NotifyPropertyChanged(nameof(Clips));
                    UpdateClipExistsAtPosition();
                }
            }
        }

        public IReadOnlyCollection<IClipModel> PixelSearchClips { get; set; }

        /// <summary>
        /// Builds a new list on each read; Union drops clips that compare equal, so one in both
        /// sources appears once.
        /// </summary>
        public IReadOnlyCollection<IClipModel> AllClips
        {
            get
            {
                var fromManager = Clips ?? Enumerable.Empty<IClipModel>();
                var fromPixelSearch = PixelSearchClips ?? Enumerable.Empty<IClipModel>();
                return fromManager.Union(fromPixelSearch).ToList();
            }
        }

        /// <summary>
        /// Each helper reacts in turn; the clip helper first shows the new source's cached clips,
        /// then starts a refresh.
        /// </summary>
        public DataSourceViewModelBase DataSourceViewModel
        {
            get => _dataSourceViewModel;
            set
            {
                if (_dataSourceViewModel != value)
                {
                    _dataSourceViewModel = value;
                    NotifyPropertyChanged(nameof(DataSourceViewModel));
                    _getClipsHelper.DataSourceModelChanged();
                    _getBookmarksHelper.DataSourceModelChanged();
                    _getThumbnailsHelper.DataSourceModelChanged();
                }
            }
        }
        public ConcurrentDictionary<string, BookmarkModel> Bookmarks => _bookmarks;

        protected override void IsLiveAreaWithinCurrentRangeChanged()
        {
            _getClipsHelper.UpdateRequestClipsTimerIsEnabled();
        }

        protected override void IsLiveAreaWithinViewPortChanged()
        {
            _getClipsHelper.UpdateRequestClipsTimerIsEnabled();
        }

        /// <summary>
        /// Polling is re-checked before the deferred refresh, so the timer reflects the new
        /// visibility first.
        /// </summary>
        protected override void IsVisibleChanged()
        {
            _getClipsHelper.UpdateRequestClipsTimerIsEnabled();
            _getClipsHelper.IsVisibleChanged();
            _getBookmarksHelper.IsVisibleChanged();
        }

        internal void BookmarksCollectionChanged()
        {
            NotifyPropertyChanged(nameof(Bookmarks));
        }

        public override void RefreshClips()
        {
            _getClipsHelper.RefreshClips();
        }

        /// <summary>
        /// Checks Clips of any type, both ends inclusive, while ExecuteThumbnailRequest uses only
        /// video clips.
        /// </summary>
        public override bool IsThumbnailAvailable(DateTime timestamp)
        {
            return Clips != null && Clips.Any(t => t.StartTime <= timestamp && t.EndTime >= timestamp);
        }

        /// <summary>
        /// Null Clips passes null through, and the request is left unfilled.
        /// </summary>
        public override Task ExecuteThumbnailRequest(LoadThumbnailRequest request)
        {
            return request.Execute(Clips?.OfType<IVideoClipModel>());
        }

        public override Task JumpToNextClipAsync()
        {
            return _getClipsHelper.JumpToNextClipAsync();
        }

        public override Task JumpToPreviousClipAsync()
        {
            return _getClipsHelper.JumpToPreviousClipAsync();
        }

    }
}
