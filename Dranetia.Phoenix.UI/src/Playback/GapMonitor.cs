/*
 * Watches one playback source for a missing-clip stream error. While playback is under control in
 * a non-default VCR mode, it tells the Tucson controller to enter a gap. It then polls on its own
 * scheduler thread every 500 ms until a clip exists at the playback position, tells the controller
 * to exit the gap and stops polling. The property-changed handler starts a gap and the periodic
 * callback ends it. Both use _schedulerSubscription, which holds at most one running poll. Dispose
 * stops polling, unhooks the event and drops both references.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Phoenix.UI.Tucson.Core;
using Log = Dranetia.Phoenix.Common.Logging.Log;

namespace Dranetia.Phoenix.UI.Playback
{
    public class GapMonitor : IDisposable
    {
        public static readonly TimeSpan ClipCheckInterval = TimeSpan.FromMilliseconds(500);

        private readonly IScheduler _scheduler;
        private IPlaybackManager _playbackMgr;
        private ICanDoPlayback _canDoPlayback;
        /// <summary>
        /// Starts as an empty disposable, so the Dispose calls in EnterGap, ExitGap and Dispose do
        /// nothing harmful before any poll exists.
        /// </summary>
        private IDisposable _schedulerSubscription = Disposable.Empty;

        public GapMonitor(IPlaybackManager playbackManager, ICanDoPlayback canDoPlayback, ISchedulerFactory schedulerFactory)
        {
            _canDoPlayback = canDoPlayback;
            _playbackMgr = playbackManager;
            // The scheduler thread name gets the data source ID as a suffix, or no suffix when any
            // link in that chain is null.
            string name = "GapMonitor" + canDoPlayback?.DataSourceViewModel?.SerDataSource?.ID;
            _scheduler = schedulerFactory.GetNewThreadScheduler(name);

            _canDoPlayback.PropertyChanged += CheckIfStreamErrorPropertyChanged;
        }

        private void CheckIfStreamErrorPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Acts only on StreamErrorMessage changes whose error is ClipNotAvailable. It also
            // requires that the playback manager exists, is in control and is not in
            // VcrMode.Default.
            if (IsPlaybackManagerValid() && e.PropertyName.Equals(nameof(_canDoPlayback.StreamErrorMessage)) &&
                _canDoPlayback.StreamErrorMessage.StreamError == StreamError.ClipNotAvailable)
            {
                EnterGap();
            }
        }

        private void EnterGap()
        {
            Log.DebugFormat2("Datasource {1} entered a gap at {0}.", _playbackMgr.Position,
                _canDoPlayback.DataSourceViewModel.SerDataSource.ID);

            // Any earlier poll is disposed first, so a repeated ClipNotAvailable notification does
            // not stack a second periodic check.
            _schedulerSubscription.Dispose();

            ITucsonController tucsonController = _canDoPlayback.TucsonController;
            // A null controller skips only this call; polling still starts below.
            tucsonController?.EnterGap().RunAsync();

            _schedulerSubscription = Scheduler.SchedulePeriodic(_scheduler, ClipCheckInterval,
                () => CheckForClipsAtCurrentTime());
        }

        private void CheckForClipsAtCurrentTime()
        {
            if (_canDoPlayback == null ||
                (_canDoPlayback.DataSourceViewModel == null && _playbackMgr == null))
            {
                return;
            }

            try
            {
                // Runs on the monitor's scheduler thread. An exception from the clip lookup is
                // logged, and the next tick tries again.
                if (ClipExists(_playbackMgr.Position))
                {
                    ExitGap();
                }
            }
            catch (Exception ex)
            {
                Log.Debug(ex.Message);
            }
        }

        private void ExitGap()
        {
            Log.DebugFormat2("Datasource {1} returned from a gap at {0}.", _playbackMgr.Position,
                _canDoPlayback.DataSourceViewModel.SerDataSource.ID);

            // Ending the poll here means a found clip exits the gap once, not on every later tick.
            _schedulerSubscription.Dispose();
            ITucsonController tucsonController = _canDoPlayback.TucsonController;
            tucsonController?.ExitGap().RunAsync();
        }

        private bool IsPlaybackManagerValid()
        {
            return _playbackMgr != null
                   && _playbackMgr.CurrentVcrMode != VcrMode.Default
                   && _playbackMgr.IsInControl;
        }

        private bool ClipExists(DateTime position)
        {
            return _canDoPlayback.DataSourceViewModel.ClipExistsAtTime(position);
        }

        public void Dispose()
        {
            _schedulerSubscription.Dispose();
            if (_canDoPlayback != null)
            {
                _canDoPlayback.PropertyChanged -= CheckIfStreamErrorPropertyChanged;
                _canDoPlayback = null;
            }

            _playbackMgr = null;
        }
    }
}
