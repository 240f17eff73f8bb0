using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Collections;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Model;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.ViewModel;
using Dranetia.Phoenix.UI.Cell;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Tab.TabMode
{
  /// <summary>CellSequence object that keeps track of all dataSources and
  /// cell replacement <para>This model uses three classes to keep track of the items that it's sequencing. The SequenceHistory
  /// class keeps track of what items are already loaded in the host (cells), the IList<Cell.Cell> tracks the physical cell layout
  /// (how many cells are available in the host) and the IList<DataSourceModel> keeps track of the data sources that are available
  /// to be loaded in the host (the data sources put in the sequence by the user). Cell indexes and DataSource
  /// indexes are both zero based. Operations to Next, Previous, and Insert in these classes if they do not have the other as a parallel
  /// operation:</para>
  /// <para>Since these two objects can have different ranges of elements, they always have to be iterated using two different
  /// enumerations (one for data sources and one for cells). This allows for more flexibility in the sequence since the number
  /// of cells does not have to equal the number of data sources.</para></summary>
  public class CellSequencer : SeObservableObject, ICellSequencer, IDisposable
  {
    #region Fields

    private int _currentDataSourceIndex;
    private int _currentCellIndex;
    private IDisposable _currentSequenceScheduled;
    private CancellationTokenSource _currentSequenceTokenSource;
    private SequenceTabModeModel _tabMode;
    private readonly ISchedulerFactory _schedulerFactory;
    private bool _isLoadingFullGrid;
    private readonly Dictionary<int, DataSourceModel> _cellDataSourceLinks = new Dictionary<int, DataSourceModel>();
    private readonly ActionDelayer _notifyActiveDataSourcesChangedDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(250), true, true);
    private readonly SequenceHistory _history = new SequenceHistory();

    #endregion

    #region Constructors

    public CellSequencer(SequenceTabModeModel tabMode, ISchedulerFactory schedulerFactory)
    {
      _tabMode = tabMode;
      _schedulerFactory = schedulerFactory;
    }

    #endregion

    #region Public properties

    /// <summary>The current cell index showing in the current layout. This index is zero based.</summary>
    public int CurrentCellIndex
    {
      get { return _currentCellIndex; }
      set { Set(ref _currentCellIndex, value); }
    }

    /// <summary>The current data source index that is showing in the current layout. This index is zero-based.</summary>
    public int CurrentDataSourceIndex
    {
      get { return _currentDataSourceIndex; }
      set { Set(ref _currentDataSourceIndex, value); }
    }

    public bool IsPlaying
    {
      get { return Host.IsPlaying; }
      set { Host.IsPlaying = value; }
    }

    internal SequenceHistory GetHistory()
    {
      return _history;
    }

    /// <summary>Start the sequence, loading cells based on the existing history. If there is no history, it
    /// will load them based on how it's configured.</summary>
    public async Task StartSequence()
    {
      Log.Info($"Starting sequence TabModeId={this.TabMode.TabModeID}.");
      IsPlaying = true;
      Host.OnSequenceStarting();
      CancelCurrentSequence();
      ClearAllDataSourcesStreaming();
      _currentSequenceTokenSource = new CancellationTokenSource();
      if (_history.IsCurrentEmpty)
      {
        // There is no history, this is the first time that the sequence has been started.
        await LoadFullGridInSequenceAsync(_currentSequenceTokenSource.Token, loadVideo: true);
      }
      else
      {
        // There is history, this means that we were paused and are restarting
        await LoadCells(_currentSequenceTokenSource.Token);
      }
      ScheduleNextSequence();
    }

    public void PauseSequence()
    {
      Log.Info($"Pauing sequence TabModeId={this.TabMode.TabModeID}.");
      IsPlaying = false;
      CleanupPausedSequence();
    }

    private void CleanupPausedSequence()
    {
      CancelCurrentSequence();
    }

    private async Task<IDisposable> LoadNextSequenceAsync(CancellationTokenSource tokenSource)
    {
      if (!IsPlaying)
      {
        CleanupPausedSequence();
        return null;
      }

      // OPS-12362: if ReplacementMethod enum changes in a future release, ensure this logic is updated as well
      if (TabMode.ReplacementMethod == ReplacementMethodType.ONE_AT_A_TIME)
      {
        await LoadSingleCellAsync(CurrentCellIndex, CurrentDataSourceIndex);
        // Advances both indexes together so the next tick fills the following cell with the
        // following source. Example: with 4 cells and 6 sources, after cell 3/source 3 the next
        // tick loads cell 0 with source 4.
        CurrentCellIndex = (CurrentCellIndex + 1) % Host.CellCount;
        CurrentDataSourceIndex = (CurrentDataSourceIndex + 1) % DataSourcesToSequence.Count;
      }
      else
      {
        await LoadFullGridInSequenceAsync(tokenSource.Token);
      }

      ScheduleNextSequence();

      // Disposing the returned handle cancels this token source, which ends any grid load still
      // checking that token.
      return Disposable.Create(tokenSource.Cancel);
    }

    #endregion

    public ICellSequencerHost Host { get; set; }

    private IReadOnlyList<DataSourceModel> DataSourcesToSequence
    {
      get { return Host.DataSourcesToSequence; }
    }

    public IList<DataSourceModel> ActiveDataSources
    {
      get { return _cellDataSourceLinks.OrderBy(kvp => kvp.Key).Select(kvp => kvp.Value).ToList(); }
    }

    /// <summary>The SequenceTabModeModel that is currently being modified and loaded.</summary>
    public SequenceTabModeModel TabMode
    {
      get { return _tabMode; }
      set { Set(ref _tabMode, value); }
    }

    /// <summary>Load a single cell with a dataSoruceIndex in a layoutCellIndex. If
    /// the cell or the dataSource indexes are out of bounds, then it will automatically
    /// rollover to the beginning of the collection (so that you never get an out of range
    /// exception)</summary>
    private async Task LoadSingleCellAsync(int cellIndex, int dataSourceIndex, bool pushHistory = true, bool loadVideo = true)
    {
      Dranetia.Phoenix.Common.Logging.Log.Debug($"Cell Index = {cellIndex}, Data Source Index = {dataSourceIndex}");
      try
      {
        // Both indexes wrap by modulo, so a caller may pass a running counter. An empty source
        // list or zero cell count makes the modulo throw, and the catch below turns that into a
        // logged warning.
        dataSourceIndex %= DataSourcesToSequence.Count;
        var ds = DataSourcesToSequence[dataSourceIndex];
        cellIndex %= Host.CellCount;
        // History is updated before the video loads, so the history records the assignment even
        // when the host load fails or loadVideo is false.
        _history.UpdateCurrent(cellIndex, dataSourceIndex, pushHistory);
        if (loadVideo)
        {
          // The cell is marked as streaming only after the host reports a successful load.
          if (await Host.LoadCellAsync(cellIndex, ds, false))
          {
            SetDataSourceStreaming(cellIndex, ds);
          }
        }
      }
      catch (Exception e)
      {
        Log.WarnException(e);
      }
    }

    /// <summary>Load the full set of cells into the host, based on the CurrentDataSourceIndex. </summary>
    private async Task LoadFullGridInSequenceAsync(CancellationToken cancellationToken, bool reverse = false, bool loadVideo = true)
    {
      // This guard is a plain flag with no lock. It relies on every caller running on the same
      // scheduler, so a second overlapping call is dropped instead of queued.
      if (_isLoadingFullGrid)
      {
        // We're already loading the grid, so don't double that call.
        Log.Warn("Sequence full grid loading cancelled because the grid is still being loaded.");
        return;
      }
      _isLoadingFullGrid = true;
      try
      {
        Log.DebugFormat2("Cell Index = {0}, Data Source Index = {1}", CurrentCellIndex, CurrentDataSourceIndex);
        var cellCount = Host.CellCount;
        var loadTasks = new List<Task>(cellCount);
        // Only when sources outnumber cells does the grid page through the list. Otherwise every
        // source gets its own cell from index 0 and the timer is never scheduled.
        if (DataSourcesToSequence.Count > cellCount)
        {
          if (reverse)
          {
            // Reverse paging first steps back one full page to reach the start of the page on
            // screen. It then steps back another page and collects those indexes oldest first.
            // Example: 6 sources, 2 cells, current 4 gives a first pass of 2 and a collected list
            // of [0, 1].
            int tempDataSourceIndex = CurrentDataSourceIndex;
            int countDown = 0;
            while (countDown++ < cellCount)
            {
              tempDataSourceIndex = tempDataSourceIndex.GetPrevSequencingIndex(DataSourcesToSequence.Count);
            }
            List<int> dataSourceIndexes = new List<int>();
            countDown = 0;
            while (countDown++ < cellCount)
            {
              tempDataSourceIndex = tempDataSourceIndex.GetPrevSequencingIndex(DataSourcesToSequence.Count);
              dataSourceIndexes.Insert(0, tempDataSourceIndex);
            }

            for (int i = 0; i < cellCount; i++)
              LoadFullGridLoadCell(loadTasks, i, dataSourceIndexes[i], cancellationToken, false, loadVideo);
          }
          else
          {
            // Each call advances CurrentDataSourceIndex, so passing the property every time loads
            // consecutive sources into consecutive cells.
            for (int i = 0; i < cellCount; i++)
              LoadFullGridLoadCell(loadTasks, i, CurrentDataSourceIndex, cancellationToken, false, loadVideo);
          }
        }
        else
        {
          CurrentCellIndex = 0;
          CurrentDataSourceIndex = 0;
          for (int i = 0; i < DataSourcesToSequence.Count; ++i)
          {
            loadTasks.Add(LoadSingleCellAsync(CurrentCellIndex, i, true, loadVideo));
            CurrentCellIndex = CurrentCellIndex.GetNextSequencingIndex(Host.CellCount);
            CurrentDataSourceIndex = CurrentDataSourceIndex.GetNextSequencingIndex(DataSourcesToSequence.Count);
            // Cancellation returns before the WhenAll, so tasks already started are not awaited.
            // The finally block still runs.
            if (cancellationToken.IsCancellationRequested)
            {
              Log.Debug("Cancellation requested, ending loop.");
              return;
            }
          }
        }
        try
        {
          await Task.WhenAll(loadTasks);
        }
        catch (Exception e)
        {
          Log.DebugException(e);
        }
      }
      catch (Exception e)
      {
        Log.DebugException(e);
      }
      finally
      {
        // Re-applying the links raises one delayed change notification after all cells have
        // loaded.
        if (loadVideo)
        {
          SetDataSourcesStreaming();
        }
        _isLoadingFullGrid = false;
      }
    }

    private void LoadFullGridLoadCell(List<Task> loadTasks, int cellIndex, int dataSourceIndex, CancellationToken cancellationToken, bool reverse, bool loadVideo)
    {
      loadTasks.Add(LoadSingleCellAsync(cellIndex, dataSourceIndex, true, loadVideo));
      if (reverse)
      {
        // The reverse parameter is only ever passed as false by the shown callers, so the indexes
        // always move forward here.
        CurrentCellIndex = cellIndex.GetPrevSequencingIndex(Host.CellCount);
        CurrentDataSourceIndex = dataSourceIndex.GetPrevSequencingIndex(DataSourcesToSequence.Count);
      }
      else
      {
        CurrentCellIndex = cellIndex.GetNextSequencingIndex(Host.CellCount);
        CurrentDataSourceIndex = dataSourceIndex.GetNextSequencingIndex(DataSourcesToSequence.Count);
      }

      // This check cannot stop the caller's loop, because it only returns from this single-cell
      // helper.
      if (cancellationToken.IsCancellationRequested)
      {
        Log.Debug("Cancellation requested, ending loop.");
        return;
      }
    }

    private void ScheduleNextSequence()
    {
      if (!IsPlaying)
      {
        CleanupPausedSequence();
        return;
      }

      CancelCurrentSequence();

      // With no more sources than cells, everything is already on screen, so no dwell timer is
      // set.
      if (DataSourcesToSequence.Count <= Host.CellCount)
      {
        // The case where the number of data sources are less than the number of cells,
        // they end up all loading at the beginning, so scheduling doesn't matter.
        return;
      }

      var scheduler = _schedulerFactory.GetUIScheduler();
      _currentSequenceTokenSource = new CancellationTokenSource();

      var timeSpan = _tabMode.DwellTimeSpan;

      // The lambda reads the field when the timer fires, not the token source created here.
      // Cancelling sets the field to null first.
      _currentSequenceScheduled = scheduler.ScheduleAsync(timeSpan,
          (iScheduler, token) => LoadNextSequenceAsync(_currentSequenceTokenSource));
    }

    /// <summary>Cancel the current sequence (timer, scheduler and task)</summary>
    public void CancelCurrentSequence()
    {
      try
      {
        // The source and the scheduled item are both cleared to null, so calling this twice is
        // harmless.
        if (_currentSequenceTokenSource != null)
        {
          _currentSequenceTokenSource.Cancel();
          _currentSequenceTokenSource = null;
        }

        if (_currentSequenceScheduled != null)
        {
          _currentSequenceScheduled.Dispose();
          _currentSequenceScheduled = null;
        }
      }
      catch (Exception e)
      {
        Log.DebugException(e);
      }
    }

    private void SetDataSourceStreaming(int layoutCellIndex, DataSourceModel ds)
    {
      // Removing the old link first keeps the Add below from throwing on a duplicate key, and it
      // clears the flag on whatever source was in that cell.
      UnsetDataSourceStreaming(layoutCellIndex);
      ds.IsActiveInSequence = true;
      _cellDataSourceLinks.Add(layoutCellIndex, ds);
      Host.LastDataSourceStreamed = ds;
      NotifyActiveDataSourcesChanged();
    }

    private void UnsetDataSourceStreaming(int layoutCellIndex)
    {
      DataSourceModel dsToRemove;
      if (_cellDataSourceLinks.TryGetValue(layoutCellIndex, out dsToRemove))
      {
        dsToRemove.IsActiveInSequence = false;
        _cellDataSourceLinks.Remove(layoutCellIndex);
        NotifyActiveDataSourcesChanged();
      }
    }

    private void SetDataSourcesStreaming()
    {
      // This only walks keys 0..Count-1, so a link at a higher cell index is skipped when the
      // linked cells are not contiguous.
      for (var i = 0; i <= _cellDataSourceLinks.Count - 1; i++)
      {
        if (_cellDataSourceLinks.ContainsKey(i))
          SetDataSourceStreaming(i, _cellDataSourceLinks[i]);
      }
    }

    /// <summary>Clear the IsActive field in all dataSource models.</summary>
    public void ClearAllDataSourcesStreaming()
    {
      foreach (var kvp in _cellDataSourceLinks.ToList())
        kvp.Value.IsActiveInSequence = false;
      _cellDataSourceLinks.Clear();
      NotifyActiveDataSourcesChanged();
    }

    /// <summary>Register DataSource that is added to the sequence with sequencer.</summary>
    public void OnDataSourceAddedToSequence(DataSourceModel datasource)
    {
      // Nothing to do.
    }

    public Task OnDataSourceRemovedFromSequence(DataSourceModel datasource, bool closeHostCell = true,
        bool checkCounts = false, int? removalIndex = null)
    {
      return Task.CompletedTask;
    }

    private void NotifyActiveDataSourcesChanged()
    {
      // Bursts of link changes within 250 ms collapse into a single ActiveDataSources
      // notification.
      _notifyActiveDataSourcesChangedDelayer.Execute(() => RaisePropertyChanged(() => ActiveDataSources));
    }

    public void Dispose()
    {
      _notifyActiveDataSourcesChangedDelayer.Dispose();

      IsPlaying = false;
      CleanupPausedSequence();
    }

    public void OnCellCountChanged()
    {
    }

    /// <summary>React to when a dataSource that already exists in the sequence is requested to be added again
    /// (typically during multi-drag of a data source)</summary>
    public void OnDataSourceAlreadyExistsInSequence(DataSourceModel dataSource)
    {
      // Nothing to do.
    }

    /// <summary>React to when cell positions are changed.</summary>
    public void OnCellPositionsChanged(List<CellViewModelBase> newPositions)
    {
      // Nothing to do.
    }

    public async Task Previous(int steps)
    {
      WriteDebugMessage($"CellSequencer.Previous(): steps={steps}");
      if (IsPlaying)
        PauseSequence();
      else
        CancelCurrentSequence();

      var tokenSource = new CancellationTokenSource();
      _currentSequenceTokenSource = tokenSource;
      int loopsRemaining = steps;
      while (loopsRemaining-- > 0)
      {
        if (TabMode.ReplacementMethod == ReplacementMethodType.ONE_AT_A_TIME)
        {
          var cellIndex = CurrentCellIndex.GetPrevSequencingIndex(Host.CellCount);
          bool usingHistory;
          // A recorded earlier source for the previous cell wins. Otherwise both indexes step
          // backwards until a cell shows a different source.
          if (_history.TryPopDataSourceIndex(cellIndex, out int dataSourceIndex))
          {
            // Only the shared counter steps back here. The popped index is what gets loaded.
            CurrentDataSourceIndex = CurrentDataSourceIndex.GetPrevSequencingIndex(DataSourcesToSequence.Count);
            usingHistory = true;
          }
          else
          {
            dataSourceIndex = CurrentDataSourceIndex.GetPrevSequencingIndex(DataSourcesToSequence.Count);
            if (!TryFindNextCellToReplace(ref cellIndex, ref dataSourceIndex, () =>
              {
                cellIndex = cellIndex.GetPrevSequencingIndex(Host.CellCount);
                dataSourceIndex = dataSourceIndex.GetPrevSequencingIndex(DataSourcesToSequence.Count);
              }))
            {
              Log.Info($"Did not find a cell/datasource to replace.");
              return;
            }

            CurrentDataSourceIndex = dataSourceIndex;
            usingHistory = false;
          }

          CurrentCellIndex = cellIndex;
          WriteDebugMessage($"CellSequencer.Previous(): cellIndex={cellIndex}, dataSourceIndex={dataSourceIndex}, CurrentCellIndex={CurrentCellIndex}, CurrentDataSourceIndex={CurrentDataSourceIndex}, usingHistory={usingHistory}");
          // History is not pushed and no video loads inside the loop. The single LoadCells call
          // after the loop loads only the cells whose source actually changed.
          await LoadSingleCellAsync(cellIndex, dataSourceIndex, false, false);
        }
        else
        {
          await LoadFullGridInSequenceAsync(tokenSource.Token, true, false);
        }
      }
      await LoadCells(tokenSource.Token);
    }

    public async Task Next(int steps)
    {
      WriteDebugMessage($"CellSequencer.Next(): steps={steps}");
      if (IsPlaying)
        PauseSequence();
      else
        CancelCurrentSequence();

      var tokenSource = new CancellationTokenSource();
      _currentSequenceTokenSource = tokenSource;
      int loopsRemaining = steps;
      while (loopsRemaining-- > 0)
      {
        // OPS-12362: if ReplacementMethod enum changes in a future release, ensure this logic is updated as well
        if (TabMode.ReplacementMethod == ReplacementMethodType.ONE_AT_A_TIME)
        {
          var cellIndex = CurrentCellIndex;
          var dataSourceIndex = CurrentDataSourceIndex;
          if (!TryFindNextCellToReplace(ref cellIndex, ref dataSourceIndex, () =>
            {
              cellIndex = cellIndex.GetNextSequencingIndex(Host.CellCount);
              dataSourceIndex = dataSourceIndex.GetNextSequencingIndex(DataSourcesToSequence.Count);
            }))
          {
            Log.Info($"Did not find a cell/datasource to replace.");
            return;
          }

          // Current indexes point one past the cell just chosen, matching the timer's
          // post-increment behaviour.
          CurrentCellIndex = cellIndex.GetNextSequencingIndex(Host.CellCount);
          CurrentDataSourceIndex = dataSourceIndex.GetNextSequencingIndex(DataSourcesToSequence.Count);
          WriteDebugMessage($"CellSequencer.Next(): cellIndex={cellIndex}, dataSourceIndex={dataSourceIndex}, CurrentCellIndex={CurrentCellIndex}, CurrentDataSourceIndex={CurrentDataSourceIndex}");
          await LoadSingleCellAsync(cellIndex, dataSourceIndex, true, false);
        }
        else
        {
          await LoadFullGridInSequenceAsync(tokenSource.Token, false, false);
        }
      }
      await LoadCells(tokenSource.Token);
    }

    private async Task LoadCells(CancellationToken cancellationToken)
    {
      var loadTasks = new List<Task>();

      for (int cellIndex = 0; cellIndex <= Host.CellCount - 1; cellIndex++)
      {
        bool loadNewVideo = false;

        // This cell is reloaded only if history names a valid source that differs from what the
        // host shows. Matching cells are just relinked.
        if (_history.TryGetCurrent(cellIndex, out int dsIndex))
        {
          if (dsIndex <= DataSourcesToSequence.Count - 1)
          {
            var ds = DataSourcesToSequence[dsIndex];

            if (ds?.DataSourceID.HasValue() == true)
            {
              var dataSourceId = Host.GetDataSourceIdByCellIndex(cellIndex);
              loadNewVideo = ds.DataSourceID.IsDifferent(dataSourceId);

              if (!loadNewVideo)
              {
                SetDataSourceStreaming(cellIndex, ds);
              }
            }
          }
        }

        if (loadNewVideo)
        {
          loadTasks.Add(LoadSingleCellAsync(cellIndex, dsIndex));
        }
      }

      try
      {
        if (loadTasks.Count > 0)
        {
          // The wait ends on whichever comes first, all loads or cancellation. Delay(-1) never
          // completes unless cancelled, and loads left running are not awaited.
          await Task.WhenAny(new List<Task> { Task.WhenAll(loadTasks), Task.Delay(-1, cancellationToken) });
        }
      }
      catch (Exception e)
      {
        Log.DebugException(e);
      }
      finally
      {
        SetDataSourcesStreaming();
      }
    }

    private bool TryFindNextCellToReplace(ref int cellIndex, ref int dataSourceIndex, Action nextCellAction)
    {
      var count = 0;
      // The search tries at most CellCount*2+1 cells. This covers wrap-around when the target
      // source is the last one in the sequence, and returns false if every cell already shows the
      // candidate.
      while (count++ <= Host.CellCount * 2) //account for situation when it's last datasource in sequence;
      {
        if (_history.TryGetCurrent(cellIndex, out int dsIndex))
        {
          if (dataSourceIndex == dsIndex)
          {
            nextCellAction();
          }
          else
          {
            return true;
          }
        }
        else
        {
          // A cell with no history is free and is always chosen.
          return true;
        }
      }
      return false;
    }

    internal static void WriteDebugMessage(string msg)
    {
    }
  }
}
