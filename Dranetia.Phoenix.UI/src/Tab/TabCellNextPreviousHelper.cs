/*
 * Throttles next and previous data source requests for a tab's selected cell. The first request on
 * a cell loads at once and starts a one-shot timer. Further requests on the same cell while the
 * timer runs only restart it and are counted. When the timer elapses, the counted requests are
 * applied as one load with a skip count on the captured synchronization context. Both loaders find
 * a data source relative to the cell's current one and pass it to the parent tab's LoadVideo.
 */
using System;
using System.Timers;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Shared.Util;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Prime.SourceList;
using Dranetia.Serenity.Interfaces;
using Timer = System.Timers.Timer;

namespace Dranetia.Phoenix.UI.Tab
{
  /// <summary>
  /// Helps with loading the next and previous data sources in the Tab View.
  /// Supports prolonged finding of data soruces so it doesn't stress the system.
  /// (i.e., user is spamming button to go to next/previous data sources).
  /// </summary>
  public class TabCellNextPreviousHelper
  {
    private readonly ISecurityManager _securityManager;
    private readonly Timer _actionTimer;
    /// <summary>
    /// Number of requests absorbed while the timer ran. Reset whenever a new batch starts and after
    /// each elapse.
    /// </summary>
    private int _additionalInvokes;
    private System.Threading.SynchronizationContext _uiContext;
    /// <summary>
    /// True from the moment the elapsed handler posts to the UI context until the posted call runs,
    /// so requests made in that gap still count as additional.
    /// </summary>
    private volatile bool _elapsedPending;
    private Action<CellViewModelBase, int> _loadDataSourceAction;
    private TabViewModel TabViewModel { get; }

    public double PeriodMs { get; set; } = 700;
    /// <summary>
    /// Starts at 99 so that the first request on any other cell index takes the new-cell branch.
    /// </summary>
    private int _lastNPCellIndex = 99;

    public TabCellNextPreviousHelper(TabViewModel tabViewModel, ISecurityManager securityManager)
    {
      this._securityManager = securityManager;
      TabViewModel = tabViewModel;
      _actionTimer = new Timer(PeriodMs){AutoReset=false};
      _actionTimer.Elapsed += ActionTimer_Elapsed;
      _actionTimer.Enabled = false;
    }

    public void LoadNextDataSource()
    {
      LoadNextOrPrevousSourceRequest(true);
    }

    public void LoadPreviousDataSource()
    {
      LoadNextOrPrevousSourceRequest(false);
    }

    /// <summary>
    /// Stops a pending elapse but leaves the counter and the pending flag unchanged. A call that
    /// was already posted still runs.
    /// </summary>
    public void Cancel()
    {
      _actionTimer.Stop();
      _actionTimer.Enabled = false;
    }

    /// <summary>
    /// Runs first on a timer thread. When a UI context has been captured, it re-posts itself there
    /// with a null sender, and that second call does the work; without a captured context the work
    /// runs on the timer thread.
    /// </summary>
    private void ActionTimer_Elapsed(object sender, EventArgs e)
    {
      var uiContext = _uiContext;
      if (sender == _actionTimer && uiContext != null)
      {
        _elapsedPending = true;
        uiContext.Post(_ => ActionTimer_Elapsed(null, e), null);
        return;
      }
      _elapsedPending = false;

      if (_additionalInvokes > 0) // otherwise no additional NP events invoked during timer period
      {
        // The skip is one less than the count. For example, three extra presses give one load with
        // skip 2, starting from whatever source the cell holds by then. The null cell makes the
        // loader use the currently selected cell.
        var skip = _additionalInvokes - 1; //do not reprocess request on top of

        if (TabViewModel?.OnPerformingUserPlaybackAction(TabViewModel?.FindSelected(), UserPlaybackAction.AssigningCellDataSource) ?? true)
        {
          try
          {
            _loadDataSourceAction(null, skip);
          }
          catch (NullReferenceException nre)
          {
            Log.Error("Error executing LastDataSourceAction", nre);
          }
        }
      }

      _additionalInvokes = 0;
    }

    private void LoadNextOrPrevousSourceRequest(bool next)
    {
      // Keeps the last non-null context, so a call from a thread without a context does not lose
      // the UI context.
      _uiContext = System.Threading.SynchronizationContext.Current ?? _uiContext;
      var cvm = TabViewModel.GetSelectedCellViewModel();

      if(cvm == null)
      {
        Log.Error("Could not find selected cell.");
        return;
      }

      // Set on every request, so a batch loads in the direction of the latest press.
      if (next)
        _loadDataSourceAction = FindAndLoadNextDataSource;
      else
        _loadDataSourceAction = FindAndLoadPreviousDataSource;

      if (cvm.CanChangeSources())
      {
        var index = TabViewModel.CellViewModels.IndexOf(cvm);

        // A different cell starts a fresh batch and loads at once.
        if (index != _lastNPCellIndex)
        {
          _additionalInvokes = 0;
          _lastNPCellIndex = index;
          _actionTimer.Stop();
          _actionTimer.Start();
        }
        else if (_actionTimer.Enabled || _elapsedPending)
        {
          _actionTimer.Stop();
          _additionalInvokes++;
          _actionTimer.Start();
          return; //do not reprocess request
        }
        else
        {
          // Same cell after the period ended: start a new batch and load at once.
          _additionalInvokes = 0;
          _actionTimer.Start();
        }

        // The tab may veto the assignment; with no tab view model the load goes ahead.
        if (TabViewModel?.OnPerformingUserPlaybackAction(cvm.CellDescriptor, UserPlaybackAction.AssigningCellDataSource) ?? true)
        {
          _loadDataSourceAction(cvm, 0);
        }
      }
    }

    private void FindAndLoadNextDataSource(CellViewModelBase cellViewModelBase, int skip = 0)
    {
      cellViewModelBase = cellViewModelBase ?? TabViewModel.GetSelectedCellViewModel();

      if (cellViewModelBase == null)
      {
        Log.Info("Load cancelled, cell view model is null");
        return;
      }

      ISerDataSource dataSource = null;

      ISerDataSource dataSourceFromContext = null;
      
      if (cellViewModelBase is VideoCellViewModelBase)
      {
        dataSourceFromContext = (cellViewModelBase as VideoCellViewModelBase).DataSource;
      }

      // A source without a number searches from -1, and a result with the current number is
      // dropped so the cell does not reload its own source. A cell with no data source searches
      // from 0.
      if (dataSourceFromContext != null)
      {
        var dataSourceId = dataSourceFromContext.Number ?? -1;

        dataSource = this._securityManager.Repository.DataSources.FindNextDataSource(dataSourceId, skip);

        if (dataSource?.Number == dataSourceId)
        {
          dataSource = null;
        }
      }
      else
      {
        dataSource = this._securityManager.Repository.DataSources.FindNextDataSource(0, skip);
      }

      if (dataSource != null)
      {
        cellViewModelBase.ParentTabViewModel.LoadVideo(new LoadVideoParameter(dataSource, cellViewModelBase, true, null, true));
      }
    }

    /// <summary>
    /// Same lookup as FindAndLoadNextDataSource, in the other direction.
    /// </summary>
    private void FindAndLoadPreviousDataSource(CellViewModelBase cellViewModelBase, int skip = 0)
    {
      cellViewModelBase = cellViewModelBase ?? TabViewModel.GetSelectedCellViewModel();

      if (cellViewModelBase == null)
      {
        Log.Info("Load cancelled, cell view model is null");
        return;
      }

      ISerDataSource dataSource = null;

      ISerDataSource dataSourceFromContext = null;

      if (cellViewModelBase is VideoCellViewModelBase)
      {
        dataSourceFromContext = (cellViewModelBase as VideoCellViewModelBase).DataSource;
      }

      if (dataSourceFromContext != null)
      {
        var dataSourceId = dataSourceFromContext.Number ?? -1;

        dataSource = this._securityManager.Repository.DataSources.FindPreviousDataSource(dataSourceId, skip);

        if (dataSource?.Number == dataSourceId)
        {
          dataSource = null;
        }
      }
      else
      {
        dataSource = this._securityManager.Repository.DataSources.FindPreviousDataSource(0, skip);
      }

      if (dataSource != null)
      {
        cellViewModelBase.ParentTabViewModel.LoadVideo(new LoadVideoParameter(dataSource, cellViewModelBase, true, null, true));
      }
    }
  }
}
