/*
 * Decides whether a video cell's add-bookmark command is enabled and, when it runs, builds a new
 * bookmark at the time under the right-click. GetCurrentTime supplies that time to both the enable
 * check and the creation path: the scrubber's right-click position when a context menu is
 * involved, otherwise the playback position. Running the command keeps the cell's hover controls
 * and scrubber on screen and then creates a bookmark in UTC with its lazy properties loaded. In
 * sync playback the bookmark becomes the cell's EditBookmark; otherwise it replaces any temporary
 * bookmark on the data source view model.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Cell.Helpers
{
    public class CellBookmarkHelper : EditBookmarkHelperBase
    {
        /// <summary>
        /// Kept with its video cell type so cell-specific members can be reached; the same object
        /// is also handed to the base as its view model.
        /// </summary>
        private readonly VideoCellViewModelBase _cell;

        public CellBookmarkHelper(IBookmarkManager bookmarkManager, VideoCellViewModelBase cell, IModalDialogService modalDialogService, ICustomUiComponent customUiComponent) : base(bookmarkManager, cell, modalDialogService, customUiComponent)
        {
            _cell = cell;
        }

        /// <summary>
        /// Checks run in order: add-bookmark permission, then an active playback manager, and only
        /// then the time-based checks, so a missing manager disables the command before any time is
        /// read.
        /// </summary>
        protected override bool CanExecuteShowAddBookmarkPopupCommand(ContextMenu contextMenu)
        {
            if (!_cell.HasAddBookmarkPermission)
            {
                return false;
            }

            var playbackManager = _cell.GetCurrentPlaybackManager();
            if (playbackManager == null)
            {
                return false;
            }

            // A recording source that is within the live threshold and not in a stream-error state
            // is enabled at once; in every other case a clip must exist at this time for the
            // cell's own data source.
            var currentTime = GetCurrentTime(contextMenu);

            // We no longer need to check playbackManager.GetClipExistsAtPosition from the time the 
            // context menu is applicable is within the threshold, it's a CVA, and not stream error state.
            if (_cell.DataSource != null && _cell.DataSource.Recording&& IsWithinLiveThreshold(currentTime)&& !_cell.ShouldDisableBookmarkAndSnapshotOnStreamError)
            {
                return true;
            }

            //CVXP-20797
            return playbackManager.GetClipExistsAtPosition(currentTime, _cell.CellInfo.DataSourceID);
        }

        protected override async Task ExecuteShowAddBookmarkPopupCommand(ContextMenu contextMenu)
        {
            // Forces the hover controls visible before any timers are touched.
            _cell.IsCellHoverControlsVisible = true;

            // Both pending timers are stopped so neither can hide or re-show the controls while
            // the popup is open.
            _cell.StopHideHoverControlsOnLeaveTimer();
            _cell.StopShowHoverControlsTimer();

            // CVXP-18730 Hover controls hide while right click menu is visible
            _cell.StopHideHoverControlsOnQuiescenceTimer();
            // The quiescence timer is restarted, not just stopped, so the controls can still hide
            // after inactivity.
            _cell.StartHideHoverControlsOnQuiescenceTimer();
            if (_cell.PlaybackManager != null && _cell.PlaybackManager.ScrubberViewModel != null)
            {
                // Keeps the scrubber expanded while the bookmark is being edited.
                _cell.PlaybackManager.ScrubberViewModel.StayExpanded = true;
            }
            // The time is read from the context menu at this point, so it matches the position
            // that enabled the command.
            await NewBookmarkModel(GetCurrentTime(contextMenu));
        }

        protected override bool CanExecuteSaveBookmarkCommand()
        {
            return CanSaveBookmarkHelper(_cell, _cell.EditBookmark);
        }

        /// <summary>
        /// Logs an error and returns without creating anything if the cell has no data source or no
        /// playback manager.
        /// </summary>
        private async Task NewBookmarkModel(DateTime currentTime)
        {
            var playbackManager = _cell.GetCurrentPlaybackManager();
            if (_cell.DataSource == null)
            {
                Log.Error("_cell.DataSource is null.");
                return;
            }

            if (playbackManager == null)
            {
                Log.Error("playbackManager is null.");
                return;
            }

            var bookmark = await CreateNewBookmarkAsync(_cell.DataSource, currentTime);
            // Only a sync playback manager edits the bookmark directly on the cell; any other
            // manager shows it as a temporary bookmark.
            if (playbackManager is SyncPlaybackManager)
            {
                // CVXP-411: Update new bookmark creation for sync mode.
                _cell.EditBookmark = bookmark;
            }
            else
            {
                // Show temporary bookmark in division view
                AddTemporaryBookmark(bookmark);
            }
        }

        protected override async Task<BookmarkModel> CreateNewBookmarkAsync(ISerDataSource dataSource, DateTime time)
        {
            // Converts the time to UTC, so a local time from GetCurrentTime is stored as UTC, and
            // opens the bookmark in edit mode with no error and the lock permission taken from the
            // cell.
            var bookmark = new BookmarkModel(dataSource, time.ToUniversalTime(), _cell.HasLockBookmarkPermission) { IsDeleting = false, IsEditing = true, EditErrorMessage = null };
            // Lazy properties are loaded before the bookmark is returned, so callers get a fully
            // populated model.
            await _bookmarkManager.LoadLazyPropertiesAsync(bookmark);
            return bookmark;
        }

        protected override void AddTemporaryBookmark(BookmarkModel bookmark)
        {
            // Clearing first keeps at most one temporary bookmark on the data source view model.
            RemoveTemporaryBookmarks();
            _cell.DataSourceViewModel.TemporaryBookmarks.Add(bookmark);
        }

        protected override void RemoveTemporaryBookmarks()
        {
            _cell.DataSourceViewModel.TemporaryBookmarks.Clear();
        }

        private DateTime GetCurrentTime(ContextMenu contextMenu)
        {
            var playbackManager = _cell.GetCurrentPlaybackManager();
            if (playbackManager == null)
            {
                Log.Warn("Null Playback Manager");
                // With no playback manager the current local time is returned;
                // CreateNewBookmarkAsync still converts it to UTC.
                return DateTime.Now;
            }

            var currentTime = playbackManager.Position;

            // CVXP-1576 Issue with a drag/drop event onto a playing cell, it will say 'no bookmark at this time'.
            if (contextMenu != null && playbackManager.ScrubberViewModel != null)
            {
                // When a context menu is passed and a scrubber exists, the right-click position
                // replaces the playback position. For example, a cell playing at 10:05 that is
                // right-clicked on the scrubber at 09:58 yields 09:58.
                currentTime = playbackManager.ScrubberViewModel.TimeOnMouseRightClickPosition;
            }

            return currentTime;
        }

        protected override Task<BitmapSource> LoadThumbnailAsync()
        {
            // The thumbnail is for the base's current edit bookmark and is looked up against this
            // cell's data source.
            return _bookmarkManager.GetBookmarkThumbnailAsync(_viewModel.EditBookmark, _cell.DataSource);
        }
    }
}
