/*
 * Runs a pixel search for a playback cell: the user selects zones of a square grid and a time
 * range, and a search operation built from these returns pages of matching clips. Turning the
 * feature on or off resets state and rehooks playback events, so the time range follows the
 * scrubber while no search exists. Turning it on can also show an instruction dialog whose opt-out
 * is saved through the workspace manager. A new search cancels and deletes the previous one first,
 * and its first page of clips seeks playback to the first clip. Reset, cancel and cleanup tear
 * down the current search and clear the clips.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Dranetia.Phoenix.Common.Commands;
using Dranetia.Phoenix.Common.Dialogs;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Resources;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.DataTypes.Video;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Cell.PixelSearch;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Util;
using Dranetia.Serenity;
using Dranetia.Serenity.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Dranetia.Phoenix.Common.Events;
using Dranetia.Phoenix.Services.PixelSearch;

namespace Dranetia.Phoenix.UI.Cell
{
    public class PixelSearchViewModel : SeObservableObject, ICleanup
    {
        /// <summary>
        /// One key is used to read the saved opt-out, to save it and to identify the instruction
        /// dialog.
        /// </summary>
        private const string SHOW_INSTRUCTION_KEY = "ShowPixelSearchInstruction";

        /// <summary>
        /// Shared empty collection assigned to Clips whenever results are cleared.
        /// </summary>
        private readonly IReadOnlyCollection<PixelSearchClipModel> _emptyClips;
        private readonly IWorkspaceManager _workspaceManager;
        private readonly ICanDoPlayback _cell;

        /// <summary>
        /// The same value is passed as both column and row count to the search. Zones are built
        /// from it only in the constructor, so changing it later does not rebuild Zones.
        /// </summary>
        private int _squareGridSize = 10;
        private ObservableCollection<Zone> _zones;
        private bool _isEnabled;
        private bool _isInstructionVisible;
        private readonly IGlobalWindowManager _globalWindowManager;
        private bool _dontShowInstruction;
        /// <summary>
        /// Set before each search and cleared by the first page of clips, so only that page starts
        /// playback of the first clip.
        /// </summary>
        private bool _playFirst;
        private bool _isEventMenuOpen;
        private ISerDataSource _dataSource;
        private PixelSearchOperation _currentSearch;
        private IReadOnlyCollection<PixelSearchClipModel> _clips;
        private VideoAspectRatioMode _videoAspectRatio;

        public PixelSearchViewModel(IWorkspaceManager workspaceManager, ICanDoPlayback cell, IGlobalWindowManager globalWindowManager)
        {
            _zones = new ObservableCollection<Zone>(Zone.BuildForSquareGrid(SquareGridSize).ToList());

            _cell = cell;
            _workspaceManager = workspaceManager;
            _globalWindowManager = globalWindowManager;
            _emptyClips = new ReadOnlyCollection<PixelSearchClipModel>(new List<PixelSearchClipModel>());
            Clips = new ReadOnlyCollection<PixelSearchClipModel>(new List<PixelSearchClipModel>());
            // Placeholder source, so clip models built in OnClipPageReceived get a non-null source
            // before a real one is assigned.
            DataSource = new NullDataSource();

            DateTimeRangeViewModel = new DateTimeRangePickerViewModel();
            InstructionOkCommand = new AsyncDelegateCommand(ExecuteInstructionOkCommand);
            // Instruction visibility starts as the inverse of the saved opt-out read again on the
            // last constructor line.
            IsInstructionVisible = !_workspaceManager.IsWarningMessageDisabled(SHOW_INSTRUCTION_KEY);

            CancelCommand = new RelayCommand(ExecuteCancel);
            ClearZonesCommand = new RelayCommand(ExecuteClearZonesCommand);
            InvertZonesCommand = new RelayCommand(ExecuteInvertZonesCommand);
            // Search is allowed only when CanExecuteSearchCommand holds, that is a valid range and
            // at least one selected zone.
            SearchCommand = new AsyncDelegateCommand(ExecuteSearchCommand, CanExecuteSearchCommand);
            StopSearchCommand = new AsyncDelegateCommand(ExecuteStopSearchCommand);
            ResetCommand = new AsyncDelegateCommand(ExecuteResetCommand);
            ClipSelectedCommand = new AsyncDelegateCommand<PixelSearchClip>(ExecuteClipSelected);
            EditRangeCommand = new RelayCommand(ExecuteEditRangeCommand);

            DoNotShowInstruction = _workspaceManager.IsWarningMessageDisabled(SHOW_INSTRUCTION_KEY);
        }

        /// <summary>
        /// Clip times are local and are converted to UTC for the seek. A failed seek is logged and
        /// not rethrown.
        /// </summary>
        private async Task ExecuteClipSelected(PixelSearchClip clip)
        {
            Log.Debug($"{clip} selected.");

            try
            {
                await PlaybackManager.Seek(clip.StartTime.ToUniversalTime(), true);
            }
            catch (Exception exc)
            {
                Log.Error($"Failed to seek to pixel search clip @ {clip.StartTime}", exc);
            }
        }

        public AsyncDelegateCommand ResetCommand { get; set; }

        /// <summary>
        /// Raised when pixel search is enabled or disabled.
        /// </summary>
        public event EventHandler<EventArgs<bool>> IsEnabledChanged;

        public IAsyncCommand InstructionOkCommand { get; }

        public RelayCommand CancelCommand { get; }
        public RelayCommand ClearZonesCommand { get; }
        public RelayCommand InvertZonesCommand { get; }
        public AsyncDelegateCommand SearchCommand { get; }
        public AsyncDelegateCommand StopSearchCommand { get; }
        public AsyncDelegateCommand<PixelSearchClip> ClipSelectedCommand { get; }
        public RelayCommand EditRangeCommand { get; }

        public IPlaybackManager PlaybackManager => _cell.PlaybackManager;

        public ISerDataSource DataSource
        {
            get => _dataSource;
            set => Set(ref _dataSource, value);
        }

        public PixelSearchOperation CurrentSearch
        {
            get => _currentSearch;
            set
            {
                // Notifies only when the reference changes, because IsGridVisible depends on it
                // and the scrubber knob tooltip follows IsGridVisible.
                if (Set(ref _currentSearch, value))
                {
                    NotifyPropertyChanged("IsGridVisible");
                    UpdateKnobTooltipVisibility();
                }
            }
        }

        public IReadOnlyCollection<PixelSearchClipModel> Clips
        {
            get => _clips;
            set => Set(ref _clips, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set
            {
                if (Set(ref _isEnabled, value))
                {
                    // Started without awaiting, so the setter returns before the reset and the
                    // instruction dialog finish.
                    OnIsEnabledChanged().RunAsync();
                }
            }
        }

        public bool IsEventMenuOpen
        {
            get => _isEventMenuOpen;
            set => Set(ref _isEventMenuOpen, value);
        }

        public bool IsInstructionVisible
        {
            get => _isInstructionVisible;
            set => Set(ref _isInstructionVisible, value);
        }

        /// <summary>
        /// For example, enabled with no search shows the grid. Once a search is assigned it hides,
        /// and Reset sets it back to null.
        /// </summary>
        public bool IsGridVisible => IsEnabled && CurrentSearch == null;

        public bool DoNotShowInstruction
        {
            get => _dontShowInstruction;
            set => Set(ref _dontShowInstruction, value);
        }

        public int SquareGridSize
        {
            get { return _squareGridSize; }
            set => Set(ref _squareGridSize, value);
        }

        public ObservableCollection<Zone> Zones
        {
            get => _zones;
            set => Set(ref _zones, value);
        }

        public DateTimeRangePickerViewModel DateTimeRangeViewModel { get; }

        public Window ParentWindow { get; set; }

        public VideoAspectRatioMode VideoAspectRatio
        {
            get => _videoAspectRatio;
            set => Set(ref _videoAspectRatio, value);
        }

        /// <summary>
        /// The range is rebound first. A failed cancel is logged and reset continues, so
        /// CurrentSearch is cleared and zones are deselected even then.
        /// </summary>
        public async Task Reset()
        {
            ResetDateRange();
            try
            {
                // cancel the current search
                await CancelCurrentSearch();
            }
            catch (Exception exc)
            {
                Log.Error("Exception cancelling current search.", exc);
            }

            CurrentSearch = null;

            Clips = _emptyClips;
            ExecuteClearZonesCommand();
        }

        /// <summary>
        /// Adds clips to screen.
        /// </summary>
        /// <param name="pageOfClips"></param>
        public void OnClipPageReceived(IEnumerable<ISerClip> pageOfClips)
        {
            // Union skips models equal to ones already listed, as defined by the model's equality.
            // A new list is assigned so Clips raises a change notification.
            var newList = new List<PixelSearchClipModel>(Clips.Union(pageOfClips.Select(c => new PixelSearchClipModel(c, DataSource))));
            Clips = newList;

            // Only the first page after a search triggers playback; it runs without being awaited.
            if (_playFirst)
            {
                _playFirst = false;
                PlayFirstClip().RunAsync();
            }
        }

        public PixelSearchClip GetCurrentClip()
        {
            // Compares in local time, matching the ToUniversalTime conversion used when seeking.
            // Both bounds are inclusive. Returns null when there is no search or no clip covers
            // the position.
            var playbackPositionLocalTime = PlaybackManager.Position.ToLocalTime();
            return CurrentSearch?.Clips.FirstOrDefault(c => c.StartTime <= playbackPositionLocalTime && c.EndTime >= playbackPositionLocalTime);
        }

        /// <summary>
        /// Deletion is not awaited. The catch sees only exceptions thrown while starting the
        /// delete, and the continuation clears CurrentSearch whether the delete succeeded or
        /// failed.
        /// </summary>
        public void Cleanup()
        {
            if (CurrentSearch != null)
            {
                try
                {
                    CurrentSearch.Delete().ContinueWith<PixelSearchOperation>(t =>
                    {
                        CurrentSearch = null;
                        return null;
                    }).RunAsync();
                }
                catch (Exception exc)
                {
                    Log.Error("Error deleting search.", exc);
                }
            }
        }

        private async Task ExecuteInstructionOkCommand()
        {
            // The overlay hides even if saving the opt-out fails.
            IsInstructionVisible = false;
            if (DoNotShowInstruction)
            {
                try
                {
                    await _workspaceManager.DisableWarningMessage(SHOW_INSTRUCTION_KEY);
                }
                catch (Exception exception)
                {
                    Log.Error("Failed to disable warning message [ShowPixelSearchInstruction]:", exception);
                }
            }
        }

        private void ExecuteCancel()
        {
            // Turning IsEnabled off starts OnIsEnabledChanged, which resets the search and range.
            // Clips are also cleared at once.
            IsEnabled = false;
            Clips = _emptyClips;
        }

        private void ExecuteClearZonesCommand()
        {
            foreach (var zone in Zones)
            {
                zone.IsSelected = false;
            }
        }

        private void ExecuteInvertZonesCommand()
        {
            foreach (var zone in Zones)
            {
                zone.IsSelected = !zone.IsSelected;
            }
        }

        private async Task ExecuteSearchCommand()
        {
            try
            {
                // The old results and search are cleared first. A failure there is logged, and the
                // new search still runs.
                Clips = _emptyClips;
                await CancelCurrentSearch();
            }
            catch (Exception exc)
            {
                Log.Error("Error when deleting pixel search.", exc);
            }

            try
            {
                // Set before the operation exists, so its first clip page, delivered through
                // OnClipPageReceived, starts playback.
                _playFirst = true;
                CurrentSearch = new PixelSearchOperation(
                    DataSource,
                    SquareGridSize,
                    SquareGridSize,
                    DateTimeRangeViewModel.SetRange.Start.Value,
                    DateTimeRangeViewModel.SetRange.End.Value,
                    Zones.Where(z => z.IsSelected).Select(z => new Int32Rect(z.Column, z.Row, 1, 1)),
                    OnClipPageReceived);
                await CurrentSearch.Search();
                // Raised again after Search completes, because the setter notifies only on a
                // reference change and bindings must re-read the same operation.
                RaisePropertyChanged("CurrentSearch");
            }
            catch (Exception exc)
            {
                Log.Error("Error when searching the pixels.", exc);
            }
        }

        private async Task PlayFirstClip()
        {
            // Reads the operation's own clips, not the Clips model list, and does nothing when
            // there are none.
            if (!CurrentSearch.Clips.Any())
            {
                return;
            }

            await PlaybackManager.Seek(CurrentSearch.Clips.First().StartTime.ToUniversalTime(), true);
            await PlaybackManager.Pause(false);
        }


        /// <summary>
        /// Cancels, then deletes, and lets exceptions reach the caller. The reference stays
        /// assigned here; only Reset and Cleanup clear it.
        /// </summary>
        private async Task CancelCurrentSearch()
        {
            if (CurrentSearch == null)
            {
                return;
            }

            CurrentSearch.Cancel();
            await CurrentSearch.Delete();
        }

        private bool CanExecuteSearchCommand()
        {
            return DateTimeRangeViewModel.SetRange.IsValid && Zones.Any(z => z.IsSelected);
        }


        private async Task ExecuteStopSearchCommand()
        {
            // With no search there is nothing to cancel. When the cancel succeeds, CurrentSearch
            // remains set, so the grid stays hidden until a reset.
            if (CurrentSearch == null)
            {
                return;
            }

            try
            {
                await CancelCurrentSearch();
            }
            catch (Exception exc)
            {
                Log.Error("Could not delete pixel search on stopping.", exc);
            }
        }

        private Task ExecuteResetCommand()
        {
            return Reset();
        }

        /// <summary>
        /// Order matters: Reset rehooks playback events using the new IsEnabled value, and
        /// listeners get the event only after that reset. The instructions show only when turning
        /// on.
        /// </summary>
        private async Task OnIsEnabledChanged()
        {
            Clips = _emptyClips;
            NotifyPropertyChanged("IsGridVisible");

            VideoAspectRatio = _cell.VideoAspectRatio;

            await Reset();
            IsEnabledChanged?.Invoke(this, new EventArgs<bool>(IsEnabled));

            UpdateKnobTooltipVisibility();

            if (IsEnabled)
            {
                await ShowInstructions();
            }
        }

        /// <summary>
        /// Unsubscribing first means a repeated reset never adds handlers twice. Handlers are added
        /// back only when enabled, but the range is always forced to the scrubber scope.
        /// </summary>
        private void ResetDateRange()
        {
            PlaybackManager.DateTimeRangeChangedEvent -= PlaybackManager_DateTimeRangeChangedEvent;
            PlaybackManager.PositionChangedEvent -= PlaybackManager_PositionChangedEvent;

            if (IsEnabled)
            {
                PlaybackManager.DateTimeRangeChangedEvent += PlaybackManager_DateTimeRangeChangedEvent;
                PlaybackManager.PositionChangedEvent += PlaybackManager_PositionChangedEvent;
            }

            UpdateDateRange(true);
        }

        /// <summary>
        /// Example: a 30-minute scope at position 10:00 gives 9:30 to 10:00. Unforced, a set range
        /// of 10 minutes keeps its length and gives 9:50 to 10:00. Edit and set ranges always
        /// receive the same value.
        /// </summary>
        private void UpdateDateRange(bool forceScopeUpdate = false)
        {
            var setRange = DateTimeRangeViewModel.SetRange.Range;
            var scope = TimeSpan.FromMinutes(PlaybackManager.ScrubberViewModel.ScopeInMinutes);
            var end = PlaybackManager.ScrubberViewModel.Position;
            var start = end.Subtract(scope);

            if (!forceScopeUpdate && setRange != null && setRange != scope)
            {
                start = end.Subtract(setRange.Value);
            }

            DateTimeRangeViewModel.EditRange = new DateTimeRangeNullable(start, end);
            DateTimeRangeViewModel.SetRange = new DateTimeRangeNullable(start, end);
        }

        private void PlaybackManager_PositionChangedEvent(DateTime position)
        {
            // Position changes move the range's end to the scrubber while keeping a custom length,
            // but only before a search exists.
            if (IsEnabled && CurrentSearch == null)
            {
                UpdateDateRange();
            }
        }

        private void PlaybackManager_DateTimeRangeChangedEvent(DateTimeRange range)
        {
            // A change to the playback range resets the range length to the scrubber scope.
            if (IsEnabled && CurrentSearch == null)
            {
                UpdateDateRange(true);
            }
        }


        private void ExecuteEditRangeCommand()
        {
            // The pause is started without being awaited.
            PlaybackManager.Pause().RunAsync();
        }

        private async Task ShowInstructions()
        {
            if (DoNotShowInstruction)
            {
                return;
            }

            // Show dialog and wait for response.
            var dialogVm = new ConfirmationDialogViewModel(
                PhoenixStrings.PixelSearchInstructionsTitle,
                PhoenixStrings.PixelSearchInstructions,
                null,
                SHOW_INSTRUCTION_KEY,
                new DialogButtonModel(PhoenixStrings.OkButton));
            _globalWindowManager.ShowConfirmationDialog(dialogVm, ParentWindow);
            // The opt-out is read from the dialog model as soon as ShowConfirmationDialog returns.
            // Like ExecuteInstructionOkCommand, this saves it only when it is set.
            DoNotShowInstruction = dialogVm.DoNotShowThisWarning;

            // Save changes to persistent settings.
            if (DoNotShowInstruction)
            {
                try
                {
                    await _workspaceManager.DisableWarningMessage(SHOW_INSTRUCTION_KEY);
                }
                catch (Exception exception)
                {
                    Log.Error("Failed to disable warning message [ShowPixelSearchInstruction]:", exception);
                }
            }
        }

        internal void OnVideoCellChanged()
        {
            // Copies the cell's aspect ratio, which OnIsEnabledChanged also refreshes.
            VideoAspectRatio = _cell.VideoAspectRatio;
        }

        private void UpdateKnobTooltipVisibility()
        {
            // Skipped when the cell, manager or scrubber is null. Otherwise the knob tooltip is
            // suppressed while the grid is visible.
            if (_cell?.PlaybackManager?.ScrubberViewModel != null)
            {
                _cell.PlaybackManager.ScrubberViewModel.NeverShowKnobTooltip = IsGridVisible;
            }
        }
    }
}
