using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Investigaton;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Phoenix.UI.Tab.Investigation;
using Dranetia.Phoenix.UI.ViewModel;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace Dranetia.Phoenix.UI.Exports
{
    public class RetrimTabViewModel : InvestigationTabViewModel
    {
        readonly IDispatcher _dispatcher;
        ExportClipModel _retrimClip;
        ExportRetrimMode _retrimMode;
        bool _isChangingClips;

        public RetrimTabViewModel(ISerTab tab, ExportViewModel exportViewModel, InvestigationTabEnvironment tabEnvironment)
                : base(ViewModelFactory.CreateViewModelContext(tab, null, null), exportViewModel, tabEnvironment)
        {
            _dispatcher = tabEnvironment.Dispatcher;
            // The tab is fixed to one clip and one cell; the range, the cells and multi-tab sync
            // are all locked.
            UserCanChangeRange = false;
            UserCanChangeCells = false;
            IsReadOnly = true;
            _exportClipHelper.IsRetrimTab = true;
            CurrentSyncPlaybackManager.HasMultiTabSyncPermission = false;
        }

        /// <summary>
        /// Range changes stay off, since each clip change replaces the playback state.
        /// </summary>
        protected override void InitSyncPlaybackState(ISerPlaybackState playbackState = null)
        {
            // no point in enabling here since the state changes when the clip changes
            CurrentSyncPlaybackManager.CanChangeRange = false;

            base.InitSyncPlaybackState(playbackState);
        }

        protected override async Task LoadTabAsyncInternal(CancellationToken cancellationToken)
        {
            await base.LoadTabAsyncInternal(cancellationToken);

            var cell = CellViewModels.FirstOrDefault();
            if (cell != null)
            {
                // The cell's own manager is given the sync manager's range so both start with the
                // same window.
                cell.PlaybackManager.Range = cell.SyncPlaybackManager.Range;
            }
        }

        protected override ISyncPlaybackManager CreateSyncPlaybackManagerInstance()
        {
            var key = TabViewModelId.ToString();
            // The factory is expected to return a retrim manager for this key; any other type
            // leaves the cast null and the next line throws.
            var manager = PlaybackManagerFactory.Get(key, PlaybackManagerType.RETRIM) as RetrimSyncPlaybackManager;
            manager.ViewModel = this;
            return manager;
        }

        public ExportClipModel RetrimClip
        {
            get { return _retrimClip; }
            set
            {
                // Assigning the same clip again does not reload the camera or reset playback.
                if (value != _retrimClip)
                {
                    _retrimClip = value;
                    RetrimClipChanged();
                    NotifyPropertyChanged();
                }
            }
        }

        public ExportRetrimMode RetrimMode
        {
            get { return _retrimMode; }
            set
            {
                if (_retrimMode != value)
                {
                    _retrimMode = value;
                    RetrimModeChanged();
                    NotifyPropertyChanged();
                }
            }
        }

        public bool IsChangingClips
        {
            get { return _isChangingClips; }
            set { Set(ref _isChangingClips, value); }
        }

        void RetrimModeChanged()
        {
            // The state is taken from the manager, changed here, then set back and restored with
            // sync on, so all changes land in one restore.
            var playbackState = CurrentSyncPlaybackManager.GetPlaybackState();

            if (RetrimMode == ExportRetrimMode.RETRIM)
            {
                UserIsRetrimmingExportClip = true;
                UserIsPreviewingExportClip = false;
                //the following catches modal popup minimize / restore case where RetrimMode changes back to RETRIM and 
                //UserIsRetrimmingExportClip and UserIsPreviewingExportClip must be reset, otherwise you
                //never see the retrim video drop and clip recommendations do not update
                if (RetrimClip != null)
                {
                    UserIsRetrimmingExportClip = true;
                    UserIsPreviewingExportClip = false;
                    SelectedTimelineClip = RetrimClip;
                    //Restore the values of the VCR buffer when going back to RETRIM().
                    playbackState.VcrMode = VcrMode.RETRIM;
                    playbackState.Speed = 0;
                    // playbackState.StartRange is the buffered start time
                    // playbackState.EndRange is the buffered end time
                    var playbackRange = GetBufferedRange(RetrimClip); //this calculates buffer
                    playbackState.StartRange = playbackRange.Start;
                    // Returning to retrim puts the position at the saved start, paused, inside the
                    // same padded window used for preview.
                    playbackState.Timestamp = RetrimClip.SavedStart;
                    playbackState.EndRange = playbackRange.End;
                    playbackState.PlaybackScopeInMinutes = playbackRange.Duration.TotalMinutes;
                }
            }

            else // RetrimMode.PREVIEW
            {
                UserIsRetrimmingExportClip = false;
                UserIsPreviewingExportClip = true;

                // Make sure we go into Playback mode (auto play)
                playbackState.VcrMode = VcrMode.LIVE;
                // Speed 1 with live VCR mode starts auto-play from the current position; range
                // changes stay off while previewing.
                playbackState.Speed = 1;
                CurrentSyncPlaybackManager.CanChangeRange = false;
            }

            CurrentSyncPlaybackManager.SyncPlaybackState = playbackState;
            CurrentSyncPlaybackManager.RestorePlaybackState(playbackState, true, true);
        }

        private void RetrimClipChanged()
        {
            // The selection is cleared before the list is rebuilt so the timeline never keeps
            // pointing at the previous clip.
            SelectedTimelineClip = null;
            AllTimelineClips.Clear();
            if (RetrimClip != null)
            {
                AllTimelineClips.Add(RetrimClip);
                RetrimClip.IsSelectedInTimeline = false;
            }

            // A null clip only empties the timeline and, further down, disconnects the cell when
            // it still shows a camera.
            if (RetrimClip != null)
            {
                var playbackState = CurrentSyncPlaybackManager.GetPlaybackState();

                if (RetrimMode == ExportRetrimMode.RETRIM)
                {
                    SelectedTimelineClip = RetrimClip;
                    var playbackRange = GetBufferedRange(RetrimClip);
                    playbackState.StartRange = playbackRange.Start;
                    playbackState.EndRange = playbackRange.End;
                    playbackState.PlaybackScopeInMinutes = playbackRange.Duration.TotalMinutes;
                    // In retrim mode the position goes to the edited start; preview below uses the
                    // saved start instead.
                    playbackState.Timestamp = RetrimClip.Start;
                    playbackState.VcrMode = VcrMode.RETRIM;
                    playbackState.Speed = 0;
                }
                else
                {
                    // Entering preview with a new clip drops any unsaved edits, so the saved
                    // bounds govern playback.
                    RetrimClip.CancelEdit();

                    var playbackRange = GetBufferedRange(RetrimClip);
                    playbackState.StartRange = playbackRange.Start;
                    playbackState.Timestamp = RetrimClip.SavedStart;
                    playbackState.EndRange = playbackRange.End;
                    playbackState.PlaybackScopeInMinutes = playbackRange.Duration.TotalMinutes;

                    // A retrim VCR mode here means playback was paused for editing, so preview
                    // switches to playing; any other mode keeps its current speed.
                    if (playbackState.VcrMode == VcrMode.RETRIM)
                    {
                        // This scenario can occur if clip is added directly to editor (while already playing).
                        playbackState.VcrMode = VcrMode.LIVE;
                        playbackState.Speed = 1;
                    }
                    else
                    {
                        Log.Debug($"Clip added, keeping existing speed {playbackState.Speed}");
                    }
                }

                // Ensure it's the "current" state
                CurrentSyncPlaybackManager.SyncPlaybackState = playbackState;

                // Restoring the playback state with sync enabled updates both the sync and the
                // playback managers of the cell view models, which makes the preview and
                // changes to the clip bounds work.
                CurrentSyncPlaybackManager.RestorePlaybackState(playbackState, true, true);
            }

            // Only the first video cell is compared, since this tab shows one camera at a time.
            var cellViewModel = CellViewModels.FirstOrDefault(cell => cell is VideoCellViewModel) as VideoCellViewModel;
            var cellViewModelSourceId = cellViewModel?.DataSource.ID;
            var retrimClipSourceId = RetrimClip?.DataSourceID;

            if (cellViewModel != null && RetrimClip != null)
            {
                // Necessary for bookmarking to work on this tab.  Was getting stuck in edit mode while attempting to add bookmarks
                cellViewModel.SelectedDataStorageSource = RetrimClip.DataStorageSource;
            }

            // The cell is reloaded only when the clip's data source differs from the one shown, so
            // consecutive clips from the same camera keep the players they have.
            if (!string.Equals(cellViewModelSourceId, retrimClipSourceId))
            {
                // Cell needs to go to a new data source
                if (RetrimClip != null)
                {
                    // Don't reconnect the cell viewmodel if we can reuse the media players
                    var cellViewModelBase = CellViewModels.FirstOrDefault();
                    var serDataSource = RetrimClip.SerData?.DataSource?.SerDataSource;
                    if (cellViewModelBase != null && serDataSource != null)
                    {
                        // With an already resolved data source the existing cell loads it in
                        // place; the load is started without awaiting it.
                        cellViewModelBase.LoadDataSource(serDataSource, RetrimClip.DataStorageSource).RunAsync();
                    }
                    else
                    {
                        // Otherwise the tab's first cell definition is rewritten to point at the
                        // clip's camera, starting at the clip start.
                        var serCell = TabDefinition.Tab.Cells[0];
                        serCell.ContentType = CellContentType.VIDEO_CAMERA;
                        serCell.DataSourceID = RetrimClip.DataSourceID;
                        serCell.DataStorageSource = RetrimClip.DataStorageSource;
                        if (CurrentSyncPlaybackManager != null && CurrentSyncPlaybackManager.SyncPlaybackState != null)
                        {
                            var playbackState = CurrentSyncPlaybackManager.SyncPlaybackState;
                            playbackState.Timestamp = RetrimClip.Start;
                            serCell.SyncPlaybackState = playbackState;
                        }
                        else
                        {
                            Log.Warn($"CurrentSyncPlaybackManager.SyncPlaybackState = {CurrentSyncPlaybackManager?.SyncPlaybackState}");
                        }
                    }
                }
                else if (cellViewModel != null)
                {
                    // Nothing to retrim
                    cellViewModel.DisconnectCommand.Execute(null);
                }
            }

            // Cleared at the end so out-of-range updates raised while switching clips are ignored
            // until the new clip is in place.
            IsChangingClips = false;
        }

        public override async Task CloseCell(CellViewModelBase closingViewModel, bool calledFromControlOrder = false)
        {
            // Closing the cell also closes the retrim window, so the tab never stays open without
            // its cell.
            await base.CloseCell(closingViewModel, false);
            // Close Retrim window
            ExportViewModel.CancelRetrimWindowCommand.Execute(null); // NOTE: to quit, QuitExportsCommand.Execute()
        }

        private static DateTimeRange GetBufferedRange(ExportClipModel clip)
        {
            //Use the saved start/end as the buffer times and *not* the start and end times
            //or they may not overlap each other and things like timeruler or syncplayback state
            //might be wrong which will cause video to flash black.
            var start = clip.SavedStart < clip.Start ? clip.SavedStart : clip.Start;
            var end = clip.SavedEnd > clip.End ? clip.SavedEnd : clip.End;

            var total = end.Subtract(start);
            // Integer division, so a span shorter than nine ticks gives no padding at all, and a
            // zero-length clip yields a range of exactly its own bounds.
            var increment = total.Ticks / 9;
            // The window leans heavily before the clip: a 9 minute span gives an increment of 1
            // minute, so the range opens 41 minutes before the start and closes 10 minutes after
            // the end, 60 minutes in all.
            var bufferStart = start.AddTicks(increment * -41);
            var bufferEnd = end.AddTicks(increment * 10);

            Log.Debug($"[{start.ToLocalTime()} - {end.ToLocalTime()}], buffer = [{bufferStart.ToLocalTime()} - {bufferEnd.ToLocalTime()}]");
            return new DateTimeRange(bufferStart, bufferEnd);
        }

        internal void OnOutsideOfClipSavedRange(ExportClipModel clip, UpdateStartEndRangeInfo info)
        {
            OnOutsideOfClipSavedRangeAsync(clip, info).RunAsync();
        }

        private async Task OnOutsideOfClipSavedRangeAsync(ExportClipModel clip, UpdateStartEndRangeInfo info)
        {
            // ignore these change updates
            if (!UserIsPreviewingExportClip || IsChangingClips || IsTimelineScrubbing)
            {
                return;
            }

            if (info.OutOfSavedRange == PositionSavedRangeType.OutsideStart)
            {
                // Speed needs to be zero for proper rendering of key frames. Pausing refreshes the cells in a way that can trigger spurious renders of key frames.
                await CurrentSyncPlaybackManager.Pause(false).ConfigureAwait(false);

                // The seek goes to the saved start, not the edited start, so a preview replays the
                // bounds last saved.
                await CurrentSyncPlaybackManager.Seek(clip.SavedStart, true).ConfigureAwait(false);
            }
            else if (info.OutOfSavedRange == PositionSavedRangeType.OutsideEnd)
            {
                // At the end of the clip, preview moves on to the next clip when the export view
                // allows it, and otherwise pauses and holds at the saved end.
                if (ExportViewModel.NextRetrimClipCommand.CanExecute(clip))
                {
                    // The command is run through the dispatcher because this method resumes off
                    // the calling thread after ConfigureAwait(false).
                    _dispatcher.Dispatch(() => ExportViewModel.NextRetrimClipCommand.Execute(clip));
                }
                else
                {
                    // Speed needs to be zero for proper rendering of key frames. Pausing refreshes the cells in a way that can trigger spurious renders of key frames.
                    await CurrentSyncPlaybackManager.Pause(false).ConfigureAwait(false);

                    await CurrentSyncPlaybackManager.Seek(clip.SavedEnd, true).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Clips cannot be dragged out of this tab.
        /// </summary>
        public override bool CanDrop(IDataObject dragObject)
        {
            // dragging clips out of Retrim not allowed - delete by pressing delete key or 'Delete Clip(s)' button
            return false;
        }
    }
}
