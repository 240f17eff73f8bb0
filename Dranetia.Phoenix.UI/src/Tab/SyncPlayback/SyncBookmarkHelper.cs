/*
 * Adapts the shared bookmark-editing helper to the sync playback bar. A bookmark targets the
 * selected cell of the current tab, but only while that cell belongs to the bar's sync group. The
 * bookmark time is the sync manager's position, or the scrubber's right-click time when the
 * command comes from a context menu. A new bookmark appears as a single temporary bookmark on the
 * bar's data source view model, replacing any earlier one.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Services.ModalDialog;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback;
using Dranetia.Phoenix.UI.Playback.Bookmarks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Util.WindowManager;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.Tab.SyncPlayback
{
    public class SyncBookmarkHelper : EditBookmarkHelperBase
    {
        private readonly SyncPlaybackBarViewModel _syncViewModel;

        public SyncBookmarkHelper(IBookmarkManager bookmarkManager, SyncPlaybackBarViewModel viewModel,
                                  IModalDialogService modalDialogService, ICustomUiComponent customUiComponent)
            : base(bookmarkManager, viewModel, modalDialogService, customUiComponent)
        {
            _syncViewModel = viewModel;
        }

        /// <summary>
        /// Enabled only with add-bookmark permission and a selected sync-group cell that has a data
        /// source. A recording source whose time is within the live threshold passes without a clip
        /// check; any other case needs a clip at that time for the source's ID.
        /// </summary>
        protected override bool CanExecuteShowAddBookmarkPopupCommand(ContextMenu contextMenu)
        {
            if (!_syncViewModel.HasAddBookmarkPermission)
            {
                return false;
            }

            VideoCellViewModelBase mainPanelSelectedSyncCell = FindSelectedCell();
            if (mainPanelSelectedSyncCell?.SyncPlaybackManager == null ||
                mainPanelSelectedSyncCell.DataSource == null)
            {
                return false;
            }

            // Uses the same time rule as the execute path, so the check matches the time the popup
            // will use.
            DateTime time = GetCurrentTime(contextMenu);

            if (mainPanelSelectedSyncCell.DataSource.Recording && IsWithinLiveThreshold(time))
            {
                // live video
                return true;
            }

            return mainPanelSelectedSyncCell.SyncPlaybackManager.GetClipExistsAtPosition(
                time, mainPanelSelectedSyncCell.DataSource.ID);
        }

        protected override async Task ExecuteShowAddBookmarkPopupCommand(ContextMenu contextMenu)
        {
            ISerDataSource dataSource = null;

            VideoCellViewModelBase videoCellViewModel = FindSelectedCell();

            // FindSelectedCell gives null when no tab is current or the selection is outside the
            // sync group; both cases end at the warning below.
            if (videoCellViewModel != null)
            {
                dataSource = videoCellViewModel.DataSource;
            }

            if (dataSource == null)
            {
                Log.Warn("null DataSource");
                return;
            }

            // The bookmark is built at the same time the CanExecute check tested.
            var bookmark = await CreateNewBookmarkAsync(dataSource, GetCurrentTime(contextMenu));

            AddTemporaryBookmark(bookmark);
        }

        protected override void AddTemporaryBookmark(BookmarkModel bookmark)
        {
            // NOTE: For now, we will only add a temp bookmark to that sync-selected tab as this is where the ms past bookmark is being moved around in the scrubber.
            _syncViewModel.DataSourceViewModel.TemporaryBookmarks.Clear();
            // Because the list is cleared first, at most one temporary bookmark is shown on the
            // bar.
            _syncViewModel.DataSourceViewModel.TemporaryBookmarks.Add(bookmark);
        }

        protected override void RemoveTemporaryBookmarks()
        {
            _syncViewModel.DataSourceViewModel.TemporaryBookmarks.Clear();
        }

        /// <summary>
        /// Returns the current tab's selected cell only if it is a video cell and a member of this
        /// bar's sync group, and null otherwise. This keeps bookmarks from targeting cells outside
        /// the group.
        /// </summary>
        private VideoCellViewModelBase FindSelectedCell()
        {
            if (_syncViewModel.CurrentTabViewModel == null)
            {
                Log.Debug("Null TabViewModel");
                return null;
            }

            VideoCellViewModelBase videoCellViewModel = (_syncViewModel.CurrentTabViewModel.FindSelected() as VideoCellViewModelBase);
            if (videoCellViewModel != null && _syncViewModel.SyncPlaybackManager.IsMemberOfSyncPlaybackGroup(videoCellViewModel))
            {
                return videoCellViewModel;
            }

            return null;
        }

        private DateTime GetCurrentTime(ContextMenu contextMenu)
        {
            DateTime time = _syncViewModel.SyncPlaybackManager.Position;
            // With no context menu the live sync position is kept. With a menu and a scrubber, the
            // time under the last right-click is used instead.
            if (contextMenu != null && _syncViewModel.SyncPlaybackManager.ScrubberViewModel != null)
            {
                time = _syncViewModel.SyncPlaybackManager.ScrubberViewModel.TimeOnMouseRightClickPosition;
            }

            return time;
        }

        protected override Task<BitmapSource> LoadThumbnailAsync()
        {
            VideoCellViewModelBase video = FindSelectedCell();
            // With no selected sync cell, null is passed as the data source.
            return _bookmarkManager.GetBookmarkThumbnailAsync(_viewModel.EditBookmark, video?.DataSource);
        }
    }
}
