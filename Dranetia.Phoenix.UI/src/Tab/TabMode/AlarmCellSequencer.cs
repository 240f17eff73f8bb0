/*
 * Rotates a list of alarm data sources through a fixed set of layout cells and auto-closes sources
 * that have been in the sequence too long. When there are no more sources than cells, an
 * activation pass loads all of them and stops sequencing. When there are more, a dwell timer
 * advances a cell index and a data source index on each tick and loads the next source into the
 * next cell. Which source streams in which cell is tracked in `_cellDataSourceLinks`, and
 * `ActiveDataSources` notifications are raised through a delayer. Cell loading paths share a
 * one-slot semaphore, activation passes run one at a time, and the playing state lives on `Host`.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reactive.Concurrency;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Util;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Cell;
using System.Linq;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
    /// <summary>
    /// `Host` must be assigned before starting, adding or removing sources, because `IsPlaying`,
    /// `DataSourcesToSequence` and every loading path read it directly.
    /// </summary>
    public class AlarmCellSequencer : SeObservableObject, ICellSequencer, IDisposable
    {
        /// <summary>
        /// Static counter; each instance takes the next value at construction and uses it only to
        /// tag its log messages.
        /// </summary>
        private static int NEXT_ID;
        /// <summary>
        /// Maps a layout cell index to the data source this sequencer has recorded as streaming
        /// there; `ActiveDataSources` is built from it, ordered by cell index.
        /// </summary>
        private readonly ConcurrentDictionary<int, DataSourceModel> _cellDataSourceLinks = new ConcurrentDictionary<int, DataSourceModel>();
        /// <summary>
        /// Link changes request `ActiveDataSources` notifications through this delayer with a 250
        /// ms span instead of raising them directly.
        /// </summary>
        private readonly ActionDelayer _notifyActiveDataSourcesChangedDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(250), true, true);
        /// <summary>
        /// UTC time at which each source was last added or re-added; the oldest entry sets the
        /// auto-close due time, and entries are dropped on removal or auto-close.
        /// </summary>
        private readonly ConcurrentDictionary<DataSourceModel, DateTime> _dataSourceAddedTimes = new ConcurrentDictionary<DataSourceModel, DateTime>();
        /// <summary>
        /// Null means no dwell step has chosen a source yet; `IncrementIndices` turns null into 0.
        /// </summary>
        private int? _currentDataSourceIndex;
        /// <summary>
        /// Null means no cell chosen yet; `LoadInNextEmptyCell` and the dwell step fall back to 0.
        /// </summary>
        private int? _currentCellIndex;
        /// <summary>
        /// Activation passes are requested through this delayer with a one-second span, so several
        /// triggers close together reach `HandleActivatingSequenceExecute` through one place.
        /// </summary>
        private readonly ActionDelayer _handleActivatingSequenceDelayer = new ActionDelayer(TimeSpan.FromSeconds(1), false, true);
        private readonly int _id = NEXT_ID++;
        /// <summary>
        /// Serializes cell filling between `LoadInNextEmptyCellUsingLoadCellSemaphore` and
        /// `PopulateEmptyCellsUsingLoadCellSemaphore`; SemaphoreSlim is not reentrant, so code
        /// already holding it calls the unwrapped `LoadInNextEmptyCell`.
        /// </summary>
        private readonly SemaphoreSlim _loadCellSemaphore = new SemaphoreSlim(1, 1); 
        /// <summary>
        /// Handle of the pending auto-close callback; `ScheduleNextAutoClose` schedules only while
        /// this is null, so at most one is pending.
        /// </summary>
        private IDisposable _autoCloseScheduled;
        private CancellationTokenSource _autoCloseTokenSource;
        private AlarmSequenceTabModeModel _tabMode;
        private PropertyObserver<AlarmSequenceTabModeModel> _tabModePropertyObserver;
        private bool _isDisposed;
        private bool _isSequencingActive;
        private readonly ISchedulerFactory _schedulerFactory;
        private DateTimeOffset? _nextAutoCloseTime;

        /// <summary>
        /// Assigning through the property runs `OnTabModeChanged`, which registers the tab mode
        /// observers.
        /// </summary>
        public AlarmCellSequencer(AlarmSequenceTabModeModel tabMode, ISchedulerFactory schedulerFactory)
        {
            TabMode = tabMode;
            _schedulerFactory = schedulerFactory;
        }

        /// <summary>
        /// `TabMode` is set to null before `_isDisposed` becomes true because `OnTabModeChanged`
        /// returns early once disposed, and the observer handlers must be unregistered first.
        /// </summary>
        public void Dispose()
        {
            if (!_isDisposed)
            {
                _notifyActiveDataSourcesChangedDelayer.Dispose();
                _handleActivatingSequenceDelayer.Dispose();
                TabMode = null;
                CancelCurrentSequence();
                CancelAutoCloseTimer();
                _isDisposed = true;
            }

            if (_dwellTimer != null)
            {
                _dwellTimer.Dispose();
                _dwellTimer = null;
            }

            _lastDwellDataSource = null;
        }

        /// <summary>
        /// Exposed as the base type but stored as the alarm subtype; a model that is not an
        /// `AlarmSequenceTabModeModel` leaves the field null.
        /// </summary>
        public SequenceTabModeModel TabMode
        {
            get { return _tabMode; }
            set
            {
                // `Set` works on a local copy because the field has a different type; the cast
                // value is stored and observers re-registered only when `Set` reports a change, so
                // assigning the same instance does nothing.
                SequenceTabModeModel previous = _tabMode;
                if (Set(ref previous, value))
                {
                    _tabMode = previous as AlarmSequenceTabModeModel;
                    OnTabModeChanged();
                }
            }
        }

        private void OnTabModeChanged()
        {
            if (_isDisposed)
            {
                return;
            }

            // Handlers are removed from the old model first so its later property changes stop
            // rescheduling this sequencer.
            if (_tabModePropertyObserver != null)
            {
                _tabModePropertyObserver
                    .UnregisterHandler(x => x.DwellTimeSpan)
                    .UnregisterHandler(x => x.AutoCloseTimeSpan)
                    .UnregisterHandler(x => x.AutoCloseMode);
                _tabModePropertyObserver = null;
            }

            if (_tabMode != null)
            {
                // A dwell change restarts the dwell timer; both auto-close properties lead to the
                // same cancel-and-reschedule path.
                _tabModePropertyObserver = new PropertyObserver<AlarmSequenceTabModeModel>(_tabMode)
                    .RegisterHandler(x => x.DwellTimeSpan, x => { OnDwellTimeSpanChanged(); })
                    .RegisterHandler(x => x.AutoCloseTimeSpan, x => { OnAutoCloseTimeSpanChanged(); })
                    .RegisterHandler(x => x.AutoCloseMode, x => { OnAutoCloseTimeSpanChanged(); });
            }
        }

        public int? CurrentCellIndex
        {
            get { return _currentCellIndex; }
            set { Set(ref _currentCellIndex, value); }
        }

        public int? CurrentDataSourceIndex
        {
            get { return _currentDataSourceIndex; }
            set { Set(ref _currentDataSourceIndex, value); }
        }

        /// <summary>
        /// `IsPlaying` is set first because activation and auto-close paths return early while not
        /// playing; the running dwell and all links are dropped so the forced pass starts from the
        /// host's actual cells. Loading happens later through the delayer, so the returned task
        /// completes at once.
        /// </summary>
        public Task StartSequence()
        {
            IsPlaying = true;
            Host.OnSequenceStarting();
            CancelCurrentSequence();
            ClearAllDataSourcesStreaming();
            HandleActivateSequencing(true);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Links and added times are kept; only the dwell timer and the pending auto-close stop, so
        /// a later start can resume from them.
        /// </summary>
        public void PauseSequence()
        {
            IsPlaying = false;
            CleanupPausedSequence();
        }

        private void CleanupPausedSequence()
        {
            CancelCurrentSequence();
            CancelAutoCloseTimer();
        }

        /// <summary>
        /// Read from `Host` on every access, so counts and positions can differ between two reads
        /// within one method, especially across awaits.
        /// </summary>
        private IReadOnlyList<DataSourceModel> DataSourcesToSequence
        {
            get { return Host.DataSourcesToSequence; }
        }

        public ICellSequencerHost Host { get; set; }

        /// <summary>
        /// Null when `Host` does not implement the alarm host interface; `HandleAutoClose` calls
        /// through it.
        /// </summary>
        public IAlarmCellSequencerHost AlarmHost
        {
            get { return Host as IAlarmCellSequencerHost; }
        }
        
        /// <summary>
        /// Also clears `_lastDwellDataSource`, so the first step after a restart never skips a
        /// source as a repeat; the log line is written only when the timer had not completed.
        /// </summary>
        public void CancelCurrentSequence()
        {
            IsSequencingActive = false;
            _lastDwellDataSource = null;

            if (_dwellTimer != null)
            {
                if (!_dwellTimer.IsCompleted)
                {
                    LogDebugWithID("Sequence was cancelled.");
                }

                _dwellTimer.Dispose();
                _dwellTimer = null;
            }
        }

        /// <summary>
        /// Cancels the token before disposing the schedule handle; the finally block clears all
        /// auto-close state even if either step throws, which lets `ScheduleNextAutoClose` schedule
        /// again.
        /// </summary>
        private void CancelAutoCloseTimer()
        {
            try
            {
                _autoCloseTokenSource?.Cancel();

                if (_autoCloseScheduled != null)
                {
                    try
                    {
                        _autoCloseScheduled.Dispose();
                    }
                    catch (Exception ex)
                    {
                        Log.DebugException(ex);
                    }
                }
            }
            finally
            {
                _autoCloseTokenSource = null;
                _autoCloseScheduled = null;
                NextAutoCloseTime = null;
            }
        }

        /// <summary>
        /// Unlinking the cell's previous source first gives that source `IsActiveInSequence` false;
        /// links of the same source in other cells are left alone.
        /// </summary>
        private void SetDataSourceStreaming(int layoutCellIndex, DataSourceModel ds)
        {
            UnsetDataSourceStreaming(layoutCellIndex);
            ds.IsActiveInSequence = true;
            _cellDataSourceLinks.AddOrUpdate(layoutCellIndex, ds);
            Host.LastDataSourceStreamed = ds;
            NotifyActiveDataSourcesChanged();
        }

        /// <summary>
        /// No-op when the cell has no link, so no notification is requested in that case.
        /// </summary>
        private void UnsetDataSourceStreaming(int layoutCellIndex)
        {
            if (_cellDataSourceLinks.TryGetValue(layoutCellIndex, out DataSourceModel ds))
            {
                ds.IsActiveInSequence = false;
                _cellDataSourceLinks.FindAndRemove(layoutCellIndex);
                NotifyActiveDataSourcesChanged();
            }
        }

        /// <summary>
        /// Removes every cell linked to the source; the matches are copied with `ToList` before
        /// removal so the dictionary is not changed while being enumerated. The flag and the
        /// notification happen even if no cell matched.
        /// </summary>
        private void UnsetDataSourceStreaming(DataSourceModel dataSource)
        {
            dataSource.IsActiveInSequence = false;

            foreach (var kvp in _cellDataSourceLinks.Where(kvp => kvp.Value == dataSource).ToList())
            {
                _cellDataSourceLinks.FindAndRemove(kvp.Key);
            }

            NotifyActiveDataSourcesChanged();
        }

        /// <summary>
        /// Flags are cleared from a snapshot before the dictionary is emptied, so every previously
        /// linked source ends with `IsActiveInSequence` false.
        /// </summary>
        public void ClearAllDataSourcesStreaming()
        {
            foreach (var keyValuePair in _cellDataSourceLinks.ToList())
            {
                keyValuePair.Value.IsActiveInSequence = false;
            }

            _cellDataSourceLinks.Clear();
            NotifyActiveDataSourcesChanged();
        }

        private void NotifyActiveDataSourcesChanged()
        {
            _notifyActiveDataSourcesChangedDelayer.Execute(() => { RaisePropertyChanged(() => ActiveDataSources); });
        }

        /// <summary>
        /// `async void`, so the caller cannot await it and control returns at the first await.
        /// While playing, a source not yet streaming is tried in an empty cell and an activation
        /// pass is requested; in both branches the added time is refreshed, which restarts that
        /// source's auto-close clock.
        /// </summary>
        public async void OnDataSourceAddedToSequence(DataSourceModel dataSource)
        {
            if (_isDisposed)
            {
                return;
            }

            if (dataSource == null)
            {
                LogDebugWithID("dataSource is null");
                return;
            }

            if (IsPlaying)
            {
                if (Host.IsDataSourceStreaming(dataSource) == null)
                {
                    // The search starts at cell 0, not at `CurrentCellIndex`, so the lowest empty
                    // cell found from the start is used.
                    var loadedIndex = await LoadInNextEmptyCellUsingLoadCellSemaphore(dataSource, 0);

                    if (loadedIndex.HasValue)
                    {
                        LogDebugWithID($"Successfully loaded datasource \"{dataSource.Name}\" in the next empty cell index {loadedIndex.Value}.");
                    }
                    else
                    {
                        LogDebugWithID($"\"{dataSource.Name}\" was added to sequence but could not be immediately streamed because there are no empty cells.");
                    }

                    HandleActivateSequencing();
                }
                else
                {
                    LogDebugWithID($"Received datasource added event for \"{dataSource.Name}\" which is already streaming.");
                }

                UpdateDataSourceAddedTime(dataSource);
            }
            else
            {
                UpdateDataSourceAddedTime(dataSource);
                LogDebugWithID($"Received datasource added event for \"{dataSource.Name}\" but sequence is paused.");
            }
        }

        /// <summary>
        /// `AddOrUpdate` overwrites an existing time, so re-adding a source postpones its
        /// auto-close; `ScheduleNextAutoClose` does nothing while a timer is already pending.
        /// </summary>
        private void UpdateDataSourceAddedTime(DataSourceModel dataSource)
        {
            _dataSourceAddedTimes.AddOrUpdate(dataSource, DateTime.UtcNow);
            ScheduleNextAutoClose();
        }

        private async Task<int?> LoadInNextEmptyCellUsingLoadCellSemaphore(DataSourceModel dataSource, int? cellStartIndex = null)
        {
            int? result = null;
            await _loadCellSemaphore.WaitAsync();
            try
            {
                result = await LoadInNextEmptyCell(dataSource, cellStartIndex);
            }
            finally
            {
                _loadCellSemaphore.Release();
            }
            return result;
        }

        /// <summary>
        /// Returns null when the source already streams or no empty cell is found. The start index
        /// falls back to `CurrentCellIndex` and then 0, and wraps to 0 when past the last cell; for
        /// example, with 4 cells a start of 5 becomes 0.
        /// </summary>
        private async Task<int?> LoadInNextEmptyCell(DataSourceModel dataSource, int? cellStartIndex = null)
        {
            var result = default(int?);
            if (Host.IsDataSourceStreaming(dataSource).HasValue)
            {
                return result;
            }

            int currentCellIndex = cellStartIndex ?? CurrentCellIndex ?? 0;
            if (currentCellIndex > Host.CellCount - 1)
            {
                currentCellIndex = 0;
            }

            int? emptyCellIndex = Host.GetNextEmptyCellIndex(currentCellIndex);
            if (emptyCellIndex.HasValue)
            {
                currentCellIndex = emptyCellIndex.Value;
                // The host reports this cell empty, so any link still recorded for it is stale and
                // is removed before loading.
                UnsetDataSourceStreaming(currentCellIndex);

                if (await Host.LoadCellAsync(currentCellIndex, dataSource))
                {
                    SetDataSourceStreaming(currentCellIndex, dataSource);
                    result = currentCellIndex;
                }

                // The cell index moves to the empty cell even when the host refuses the load, so
                // the next dwell step continues after it.
                CurrentCellIndex = currentCellIndex;
            }
            return result;
        }

        /// <summary>
        /// Set by a forced activation request and cleared at the end of
        /// `HandleActivatingSequenceWork`, so it also affects passes queued before that point.
        /// </summary>
        private bool _forceLoadNextActivate;

        private void HandleActivateSequencing(bool forceLoad = false)
        {
            if (_isDisposed || !IsPlaying)
            {
                return;
            }

            if (forceLoad)
            {
                _forceLoadNextActivate = true;
            }

            // The flag is stored in a field rather than captured in this lambda, so whichever pass
            // runs next sees a forced request.
            _handleActivatingSequenceDelayer.Execute(() => HandleActivatingSequenceExecute().RunAsync());
        }

        private CancellationTokenSource _handleActSeqCancelToken = null;
        private bool _rerunHandleActivateSequence = false;
        /// <summary>
        /// At most one pass runs at a time. A call arriving mid-pass cancels it and marks a rerun,
        /// and the finally block starts one new pass, so any number of requests during a pass
        /// collapse into a single rerun. The shared field is cleared only if it still holds this
        /// pass's token.
        /// </summary>
        private async Task HandleActivatingSequenceExecute()
        {
            // Don't run HandleActivatingSequence until the first execution is done.
            if (_handleActSeqCancelToken != null)
            {
                _rerunHandleActivateSequence = true;
                _handleActSeqCancelToken?.Cancel();
                return;
            }

            var cancelToken = new CancellationTokenSource();
            _handleActSeqCancelToken = cancelToken;
            try
            {
                await HandleActivatingSequenceWork(cancelToken.Token);
            }
            finally
            {
                if (_handleActSeqCancelToken == cancelToken)
                    _handleActSeqCancelToken = null;

                cancelToken.Dispose();

                if (_rerunHandleActivateSequence)
                {
                    _rerunHandleActivateSequence = false;
                    HandleActivatingSequenceExecute().RunAsync();
                }
            }
        }
        
        /// <summary>
        /// Two cases. For example, with 3 sources and 4 cells all fit, and they are loaded and
        /// sequencing stops, but only if a dwell is active or a forced load is pending. With 6
        /// sources and 4 cells, a forced pass first fills empty cells, then a dwell timer is
        /// started if none is active; passing false keeps an active timer's schedule. The
        /// auto-close schedule is refreshed in that case too.
        /// </summary>
        private async Task HandleActivatingSequenceWork(CancellationToken cancelToken)
        {
            var dataSourceList = DataSourcesToSequence.ToList();
            if (dataSourceList.Count <= Host.CellCount)
            {
                if (IsSequencingActive || _forceLoadNextActivate)
                {
                    await LoadAllDataSourcesAndDisableSequencing(dataSourceList, cancelToken);
                }
            }
            else
            {
                if (_forceLoadNextActivate)
                {
                    await PopulateEmptyCellsUsingLoadCellSemaphore(dataSourceList, cancelToken);
                }

                if (!IsSequencingActive)
                {
                    ScheduleNextSequence(false);
                    ScheduleNextAutoClose();
                }
            }

            // Cleared after either branch so later unforced passes do not reload every cell.
            _forceLoadNextActivate = false;
        }

        /// <summary>
        /// When the removed position is at or before the current source index, the index steps back
        /// so the next dwell advance lands on the source that followed. For example, current 2 with
        /// removal at 1 becomes 1. Current 0 with removal at 0 stays 0, because -1 falls outside
        /// the range and `GetNextIndex` returns 0.
        /// </summary>
        public async Task OnDataSourceRemovedFromSequence(DataSourceModel dataSource, bool closeHostCell = true, bool checkCounts = true, int? removalIndex = null)
        {
            if (_isDisposed || !IsPlaying)
            {
                return;
            }

            if (closeHostCell)
            {
                // Closing the host cell is started without waiting for it to finish.
                Host.CloseCell(dataSource).RunAsync();
            }

            UnsetDataSourceStreaming(dataSource);
            _dataSourceAddedTimes.TryRemove(dataSource, out _);
            var dataSourceIndexAdjusted = false;
            if (removalIndex.HasValue)
            {
                var currentDataSourceIndex = CurrentDataSourceIndex ?? 0;
                if (removalIndex.Value <= currentDataSourceIndex)
                {
                    CurrentDataSourceIndex = GetNextIndex(currentDataSourceIndex, DataSourcesToSequence.Count, -1);
                    dataSourceIndexAdjusted = true;
                }
            }
            if (checkCounts)
            {
                HandleActivateSequencing();
            }

            // Runs even when `checkCounts` is false, so a vacated cell is refilled from the
            // remaining sources.
            await PopulateEmptyCellsUsingLoadCellSemaphore(DataSourcesToSequence.ToList(), CancellationToken.None);
            LogDebugWithID($"\"{dataSource.Name}\" removed from sequence: Datasource Count = {DataSourcesToSequence.Count}, Removal Index = {removalIndex}, Current Datasource Index = {CurrentDataSourceIndex}, Index Adjusted = {dataSourceIndexAdjusted}");
        }

        /// <summary>
        /// The dwell timer is cancelled before loading so no rotation step replaces a cell while
        /// every source is being placed.
        /// </summary>
        private async Task LoadAllDataSourcesAndDisableSequencing(IList<DataSourceModel> dataSourceList, CancellationToken cancelToken)
        {
            CancelCurrentSequence();
            await PopulateAllDataSources(dataSourceList, cancelToken);
            LogDebugWithID($"All {dataSourceList.Count} datasource(s) loaded and sequence canceled.");
        }

        /// <summary>
        /// Passing true replaces an active timer, so the new span applies from now rather than
        /// after the current dwell.
        /// </summary>
        public void OnDwellTimeSpanChanged()
        {
            ScheduleNextSequence(true);
        }

        /// <summary>
        /// Any pending auto-close is dropped first, so a timer built from the old span cannot fire;
        /// a new one is scheduled only in timer-based mode.
        /// </summary>
        public void OnAutoCloseTimeSpanChanged()
        {
            CancelAutoCloseTimer();

            if (_tabMode.AutoCloseMode == AutoCloseMode.TIMER_BASED)
            {
                ScheduleNextAutoClose();
            }
        }

        /// <summary>
        /// A snapshot ordered by cell index; a source linked to two cells would appear twice.
        /// </summary>
        public IList<DataSourceModel> ActiveDataSources
        {
            get { return _cellDataSourceLinks.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value).ToList(); }
        }

        public bool IsSequencingActive
        {
            get { return _isSequencingActive; }
            set { Set(ref _isSequencingActive, value); }
        }

        private DwellTimer _dwellTimer;

        /// <summary>
        /// Stops sequencing when all sources fit in the cells. When a dwell is active, true
        /// restarts it and false leaves it running. Exceptions are logged together with the state
        /// of the values used, then rethrown.
        /// </summary>
        private void ScheduleNextSequence(bool cancelCurrentSequence)
        {
            if (_isDisposed)
            {
                return;
            }

            if (!IsPlaying)
            {
                CleanupPausedSequence();
                return;
            }

            try
            {
                if (DataSourcesToSequence.Count <= Host.CellCount)
                {
                    CancelCurrentSequence();
                    LogDebugWithID($"Next sequence was NOT scheduled: Datasource Count = {DataSourcesToSequence.Count}, Cell Count = {Host.CellCount}");
                    return;
                }

                if (IsSequencingActive)
                {
                    if (cancelCurrentSequence)
                    {
                        CancelCurrentSequence();
                    }
                    else
                    {
                        return;
                    }
                }

                IsSequencingActive = true;
                // The callback receives the timer that fired, which lets `OnDwellTimerElapsed`
                // ignore ticks from timers that have since been replaced.
                _dwellTimer = new DwellTimer(_schedulerFactory.GetUIScheduler(), _tabMode.DwellTimeSpan, t => { OnDwellTimerElapsed(t).RunAsync(); });
                LogDebugWithID($"Next sequence scheduled: Due Time = {_tabMode.DwellTimeSpan}, Datasource Count = {DataSourcesToSequence.Count}, Cell Count = {Host.CellCount}");
            }
            catch (Exception ex)
            {
                Log.Error("Exception occurred while scheduling the next sequence.", ex);
                LogDebugWithID($"Null checks: DataSourcesToSequence={DataSourcesToSequence == null}; Host={Host == null}; _tabMode={_tabMode == null}; _isDisposed={_isDisposed}");
                throw;
            }
        }

        /// <summary>
        /// The source loaded by the previous dwell step; it is compared by reference to avoid
        /// loading the same source twice in a row.
        /// </summary>
        private DataSourceModel _lastDwellDataSource;

        /// <summary>
        /// Each step advances both indices, loads that source into that cell with swapping allowed,
        /// and always schedules the next step. For example, with 5 sources and 3 cells, indices at
        /// cell 2 and source 4 wrap to cell 0 and source 0. A repeat of the last source advances
        /// only the source index, so the same cell gets the following source.
        /// </summary>
        private async Task OnDwellTimerElapsed(DwellTimer source)
        {
            if (_isDisposed || !ReferenceEquals(_dwellTimer, source))
            {
                return;
            }

            if (IsSequencingActive && DataSourcesToSequence.Count > 0)
            {
                try
                {
                    IncrementIndices();

                    var currentCellIndex = CurrentCellIndex ?? 0;
                    var currentDataSourceIndex = CurrentDataSourceIndex ?? 0;
                    var currentDataSource = DataSourcesToSequence[currentDataSourceIndex];

                    if (ReferenceEquals(currentDataSource, _lastDwellDataSource))
                    {
                        LogDebugWithID($"Skipping cell index {currentCellIndex} because the datasource did not change.");
                        IncrementIndices(true, false);
                        currentDataSourceIndex = CurrentDataSourceIndex ?? 0;
                        currentDataSource = DataSourcesToSequence[currentDataSourceIndex];
                    }

                    LogDebugWithID($"Dwell time elapsed, loading next sequence: Cell Index = {currentCellIndex}, Datasource Index = {currentDataSourceIndex}, Datasource Count = {DataSourcesToSequence.Count}, Cell Count = {Host.CellCount}");
                  
                    await LoadSingleCellAsync(currentCellIndex, currentDataSource, true);
                    _lastDwellDataSource = currentDataSource;
                }
                finally
                {
                    // Rescheduling in finally keeps the rotation going even if loading throws.
                    ScheduleNextSequence(true);
                }
            }
            else
            {
                // With sequencing stopped or no sources, the timer is discarded rather than
                // rescheduled.
                _dwellTimer.Dispose();
                _dwellTimer = null;
            }
        }

        /// <summary>
        /// Each index wraps independently: the source index against the source count and the cell
        /// index against the cell count; a null index becomes 0 instead of advancing.
        /// </summary>
        private void IncrementIndices(bool incDataSourceIndex = true, bool incCellIndex = true)
        {
            if (incDataSourceIndex)
            {
                if (CurrentDataSourceIndex.HasValue)
                {
                    CurrentDataSourceIndex = GetNextIndex(CurrentDataSourceIndex.Value, DataSourcesToSequence.Count);
                }
                else
                {
                    CurrentDataSourceIndex = 0;
                }
            }

            if (incCellIndex)
            {
                if (CurrentCellIndex.HasValue)
                {
                    CurrentCellIndex = GetNextIndex(CurrentCellIndex.Value, Host.CellCount);
                }
                else
                {
                    CurrentCellIndex = 0;
                }
            }
        }

        /// <summary>
        /// Returns 0 whenever the result leaves the range 0 to listSize-1, instead of wrapping to
        /// the far end. Examples: (3, 4) gives 0, (0, 4, -1) gives 0 rather than 3, and an
        /// increment of 0 clamps, so (7, 4, 0) gives 0. A list size of 0 always yields 0.
        /// </summary>
        private int GetNextIndex(int startIndex, int listSize, int increment = 1)
        {
            var nextIndex = startIndex + increment;

            if (nextIndex >= 0 && nextIndex <= listSize - 1)
            {
                return nextIndex;
            }

            return 0;
        }

        /// <summary>
        /// Returns false only when the source already streams elsewhere and swapping is off;
        /// otherwise it returns true after the attempt, even when the host refuses the load or an
        /// exception is logged. With swapping, a different sequenced source currently in the target
        /// cell moves to the vacated cell. When there is none, the source's old cell is closed
        /// instead.
        /// </summary>
        private async Task<bool> LoadSingleCellAsync(int cellIndex, DataSourceModel dataSource, bool allowSwap = false)
        {
            try
            {
                var streamingCellIndex = Host.IsDataSourceStreaming(dataSource);

                if (streamingCellIndex != null && !allowSwap)
                {
                    LogDebugWithID($"Datasource \"{dataSource.Name}\" NOT loaded in cell index {cellIndex} because it is already streaming in cell index {streamingCellIndex}.");
                    return false;
                }

                // An increment of 0 keeps an in-range index and maps an out-of-range one to cell
                // 0.
                var layoutCellIndex = GetNextIndex(cellIndex, Host.CellCount, 0);
                DataSourceModel swapDataSource = null;

                if (streamingCellIndex != null)
                {
                    var swapDataSourceID = Host.GetDataSourceIdByCellIndex(layoutCellIndex);

                    if (swapDataSourceID.HasValue())
                    {
                        // The host reports the cell's source by ID string, so it is matched
                        // against the sequenced list; an ID that is not in the list means no swap.
                        swapDataSource = DataSourcesToSequence.FirstOrDefault(d => string.Equals(d.DataSourceID, swapDataSourceID));

                        if (swapDataSource == dataSource)
                        {
                            swapDataSource = null;
                        }
                    }
                }

                if (swapDataSource != null)
                {
                    // The displaced source is loaded into the old cell before the target cell is
                    // reloaded, so it stays on screen.
                    await LoadCell(streamingCellIndex.Value, swapDataSource);
                }
                else if (streamingCellIndex != null)
                {
                    CloseCell(dataSource);
                }

                await LoadCell(layoutCellIndex, dataSource);
            }
            catch (Exception ex)
            {
                Log.WarnException(ex);
            }

            return true;
        }

        /// <summary>
        /// The host close is not awaited; the link is removed right away.
        /// </summary>
        private void CloseCell(DataSourceModel dataSource)
        {
            Host.CloseCell(dataSource);
            UnsetDataSourceStreaming(dataSource);
        }

        /// <summary>
        /// A link is recorded only when the host reports a successful load, so refused loads leave
        /// the cell's previous link unchanged.
        /// </summary>
        private async Task LoadCell(int cellIndex, DataSourceModel dataSource, bool wasSwap = false)
        {
            if (await Host.LoadCellAsync(cellIndex, dataSource))
            {
                SetDataSourceStreaming(cellIndex, dataSource);

                if (wasSwap)
                {
                    LogDebugWithID($"Datasource \"{dataSource.Name}\" swapped to cell index {cellIndex}.");
                }
                else
                {
                    LogDebugWithID($"Datasource \"{dataSource.Name}\" loaded in cell index {cellIndex}.");
                }
            }
        }

        /// <summary>
        /// A new cell count can switch between loading everything and rotating, so the activation
        /// pass decides which applies.
        /// </summary>
        public void OnCellCountChanged()
        {
            HandleActivateSequencing();
        }

        /// <summary>
        /// Only one auto-close is pending at a time, and it is due at the oldest added time plus
        /// `AutoCloseTimeSpan`. For example, a source added at T with a 5-minute span is due at T+5
        /// min. A due time already in the past closes sources at once. A zero or negative span, or
        /// a mode other than timer-based, cancels any pending timer.
        /// </summary>
        private void ScheduleNextAutoClose()
        {
            if (_isDisposed || !IsPlaying)
            {
                return;
            }

            //0 is no auto-close
            if (_tabMode.AutoCloseTimeSpan.Ticks <= 0 || _tabMode.AutoCloseMode != AutoCloseMode.TIMER_BASED)
            {
                if (_autoCloseScheduled != null)
                {
                    CancelAutoCloseTimer();
                }

                return;
            }

            if (_autoCloseScheduled == null)
            {
                // The entry with the earliest added time is treated as the oldest. Its time plus
                // AutoCloseTimeSpan becomes the due time.
                var oldestDataSource = _dataSourceAddedTimes.OrderBy(kvp => kvp.Value).Select(kvp => kvp.Key).FirstOrDefault();

                // The time is read again because the dictionary can change between the ordering
                // query and this lookup.
                if (oldestDataSource != null && _dataSourceAddedTimes.TryGetValue(oldestDataSource, out DateTime oldest))
                {
                    CancelAutoCloseTimer();
                    NextAutoCloseTime = oldest.Add(_tabMode.AutoCloseTimeSpan);

                    if (NextAutoCloseTime <= DateTimeOffset.UtcNow)
                    {
                        OnAutoCloseTimerElapsed();
                    }
                    else
                    {
                        _autoCloseTokenSource = new CancellationTokenSource();
                        // Schedules on the UI scheduler at an absolute time and passes the token
                        // as state, so a cancelled timer's callback can tell it was cancelled.
                        _autoCloseScheduled = _schedulerFactory.GetUIScheduler().Schedule(_autoCloseTokenSource.Token, NextAutoCloseTime.Value, (iScheduler, token) => OnAutoCloseTimerElapsed(token));
                        LogDebugWithID($"Next auto-close time scheduled {NextAutoCloseTime.Value.ToLocalTime()}");
                    }
                }
                else
                {
                    NextAutoCloseTime = null;
                }
            }
        }

        /// <summary>
        /// Closes every expired source, then clears the timer state and schedules for the new
        /// oldest entry. The direct call from `ScheduleNextAutoClose` recurses through here, and
        /// the recursion ends because expired entries have been removed, so the next due time is in
        /// the future or there are no entries left.
        /// </summary>
        private Task OnAutoCloseTimerElapsed(CancellationToken? token = null)
        {
            if (_isDisposed || !IsPlaying || (token != null && token.Value.IsCancellationRequested))
            {
                return Task.FromCanceled(token.Value);
            }

            try
            {
                HandleAutoClose();
                return Task.CompletedTask;
            }
            finally
            {
                CancelAutoCloseTimer();
                ScheduleNextAutoClose();
            }
        }

        private void HandleAutoClose()
        {
            // Every entry already past its own added time plus the span is collected, so several
            // sources can close in one callback.
            var autoClose = _dataSourceAddedTimes
                .Where(kvp => kvp.Value.Add(_tabMode.AutoCloseTimeSpan) <= DateTime.UtcNow)
                .Select(kvp => kvp.Key)
                .ToList();

            foreach (var datasource in autoClose)
            {
                // The entry is removed before the host removal call, so a re-entrant removal or
                // rescheduling does not see it again.
                _dataSourceAddedTimes.FindAndRemove(datasource);
                Host.RemoveDataSourceFromSequence(datasource);

                AlarmHost.AddDataSourceRemovalTime(datasource.DataSourceID);

                LogDebugWithID("Datasource " + datasource.Name + " auto-closed.");
            }
        }

        public DateTimeOffset? NextAutoCloseTime
        {
            get { return _nextAutoCloseTime; }
            set { Set(ref _nextAutoCloseTime, value); }
        }

        /// <summary>
        /// No local state: reading and writing go straight to `Host`.
        /// </summary>
        public bool IsPlaying
        {
            get { return Host.IsPlaying; }
            set { Host.IsPlaying = value; }
        }

        /// <summary>
        /// Walks the sources in list order and places each one that is not streaming into the next
        /// empty cell. The search starts from the last cell found and stops at the first source
        /// with no empty cell, or when disposed or cancelled. Returns a map from cell index to
        /// source for the successful loads only.
        /// </summary>
        private async Task<Dictionary<int, DataSourceModel>> PopulateEmptyCellsUsingLoadCellSemaphore(IList<DataSourceModel> dataSourceList, CancellationToken cancelToken)
        {
            var loadedCellIndexes = new Dictionary<int, DataSourceModel>();

            await _loadCellSemaphore.WaitAsync();
            try
            {
                var nextEmptyCellIndex = (int?)0;
                foreach (var dataSource in dataSourceList)
                {
                    if (_isDisposed || cancelToken.IsCancellationRequested)
                    {
                        break;
                    }
                    if (Host.IsDataSourceStreaming(dataSource) == null)
                    {
                        nextEmptyCellIndex = Host.GetNextEmptyCellIndex(nextEmptyCellIndex.Value);

                        if (!nextEmptyCellIndex.HasValue)
                        {
                            break;
                        }

                        // The found index is the start, so `LoadInNextEmptyCell` searches again
                        // from there and also moves `CurrentCellIndex`.
                        var loadedIndex = await LoadInNextEmptyCell(dataSource, nextEmptyCellIndex);

                        // `TryAdd` returns false when a cell index is already in the map; that
                        // case is only logged.
                        if (loadedIndex != null && !loadedCellIndexes.TryAdd(loadedIndex.Value, dataSource))
                        {
                            Log.Warn($"Failed to add {dataSource.Name} at index {loadedIndex.Value}");
                        }
                    }
                }
            }
            finally
            {
                _loadCellSemaphore.Release();
            }
            
            LogDebugWithID($"{loadedCellIndexes.Count} empty cell(s) have been loaded.");
            return loadedCellIndexes;
        }

        /// <summary>
        /// After filling empty cells, each source still not streaming takes the next cell in order,
        /// skipping cells filled just now, and each source uses at most one cell. For example, with
        /// 3 cells where the empty fill put A in cell 1 and B and C still do not stream, B goes to
        /// cell 0 and C skips cell 1 for cell 2.
        /// </summary>
        private async Task PopulateAllDataSources(IList<DataSourceModel> dataSourceList, CancellationToken cancelToken)
        {
            var loadedCellIndexes = await PopulateEmptyCellsUsingLoadCellSemaphore(dataSourceList, cancelToken);
            var currentCellIndex = 0;
            foreach (var dataSource in dataSourceList)
            {
                if (_isDisposed || cancelToken.IsCancellationRequested)
                {
                    break;
                }
                if (loadedCellIndexes.Values.Contains(dataSource))
                {
                    continue;
                }

                if (Host.IsDataSourceStreaming(dataSource) == null)
                {
                    while (currentCellIndex <= Host.CellCount - 1)
                    {
                        if (cancelToken.IsCancellationRequested)
                        {
                            break;
                        }

                        if (loadedCellIndexes.Keys.Contains(currentCellIndex))
                        {
                            currentCellIndex++;
                            continue;
                        }

                        // Swapping is off here, so a source that started streaming in the meantime
                        // is not moved, but the cell index still advances.
                        await LoadSingleCellAsync(currentCellIndex, dataSource);
                        currentCellIndex++;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// A repeated add restarts the source's auto-close clock and rechecks whether sequencing is
        /// needed.
        /// </summary>
        public void OnDataSourceAlreadyExistsInSequence(DataSourceModel dataSource)
        {
            UpdateDataSourceAddedTime(dataSource);
            HandleActivateSequencing();
        }

        /// <summary>
        /// Caller information is passed through so log entries name the calling member, not this
        /// helper.
        /// </summary>
        private void LogDebugWithID(string msg,
            [CallerFilePath] string callerPath = "",
            [CallerMemberName] string callerMember = "",
            [CallerLineNumber] int callerLine = 0)
        {
            Log.Debug($"Sequence ID {_id}: {msg}", callerPath, callerMember, callerLine);
        }

        /// <summary>
        /// `async void`. Links are rebuilt from the new order, where position i becomes cell index
        /// i. Only cells whose source ID matches a sequenced source are linked; other cells count
        /// as having no link. While playing, empty cells are then filled and an activation pass is
        /// requested.
        /// </summary>
        public async void OnCellPositionsChanged(List<CellViewModelBase> newPositions)
        {
            DataSourceModel dataSource;
            ClearAllDataSourcesStreaming();
            for (var i = 0; i <= newPositions.Count - 1; i++)
            {
                var videoCellViewModelBase = newPositions[i] as VideoCellViewModelBase;
                var cellDataSourceID = videoCellViewModelBase?.DataSource?.ID;
                if (cellDataSourceID.HasValue())
                {
                    dataSource = DataSourcesToSequence.FirstOrDefault(d => string.Equals(d.DataSourceID, cellDataSourceID));
                    if (dataSource != null)
                    {
                        SetDataSourceStreaming(i, dataSource);
                    }
                }
            }

            if (IsPlaying)
            {
                await PopulateEmptyCellsUsingLoadCellSemaphore(DataSourcesToSequence.ToList(), CancellationToken.None);
                HandleActivateSequencing();
            }
        }

        public Task Next(int steps)
        {
            return Task.CompletedTask;
        }

        public Task Previous(int steps)
        {
            return Task.CompletedTask;
        }
    }
}
