/*
 * Keeps the scrubber's clip list in step with its visible time range and lets the user step
 * between clips. Requests pass through a 500 ms ActionDelayer into RequestClipsForCurrentRange,
 * which starts an async lookup on the data source view model. Its continuation,
 * SendClipsRequestCompleted, writes the result into the view model through the dispatcher and
 * re-arms polling. A DispatcherTimer repeats the request while the live edge is in view, and
 * _lastClipsRequest limits how soon a new one may start. The token source field marks a request in
 * flight, and a flag remembers a request skipped while the scrubber was hidden.
 */
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.UI.Cell.Models;
using Dranetia.Phoenix.UI.Playback.Managers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Scrubber.ViewModel
{
    public class GetClipsHelper : ScrubberViewModelUIHelper
    {
        /// <summary>
        /// Starting timer interval of 10 s. Until GetRequestClipsTimerInterval replaces it, this is
        /// also the window that UpdateRequestClipsTimerIsEnabled compares elapsed time against.
        /// </summary>
        private const int CLIP_REQUEST_TIMER_MS = 10000;
        /// <summary>
        /// Ticks run on the WPF dispatcher at ContextIdle priority, so a tick waits until
        /// higher-priority UI work is done.
        /// </summary>
        private readonly System.Windows.Threading.DispatcherTimer _requestClipsTimer = new System.Windows.Threading.DispatcherTimer(System.Windows.Threading.DispatcherPriority.ContextIdle);
        private readonly ActionDelayer _requestClipsForCurrentRangeDelayer = new ActionDelayer(TimeSpan.FromMilliseconds(500.0), false, true);

        /// <summary>
        /// MinValue makes the first elapsed-time check exceed any interval, so the first enable
        /// requests clips at once instead of waiting.
        /// </summary>
        private DateTime _lastClipsRequest = DateTime.MinValue;

        private Task _requestClipsTask;
        /// <summary>
        /// Non-null while a request is in flight. RequestClipsForCurrentRange uses it to drop or
        /// cancel an overlapping request, and it is cleared once a non-cancelled result is handled.
        /// </summary>
        private CancellationTokenSource _requestClipsCancelTokenSource;
        /// <summary>
        /// Set when a request is skipped because the scrubber is hidden, and cleared once clips
        /// arrive; IsVisibleChanged uses it to run the skipped refresh.
        /// </summary>
        private bool _requestClipsOnVisibleChanged;
        private readonly IClipManager _clipManager;

        public GetClipsHelper(PlaybackScrubberV2ViewModel viewModel, IClipManager clipManager) : base(viewModel)
        {
            _clipManager = clipManager;
            _requestClipsTimer.Interval = TimeSpan.FromMilliseconds(CLIP_REQUEST_TIMER_MS);
            _requestClipsTimer.Tick += RequestClipsTimer_Elapsed;
            _requestClipsTimer.IsEnabled = false;
        }

        /// <summary>
        /// Stops polling and detaches the handler so no later tick calls into a cleaned-up view
        /// model.
        /// </summary>
        public override void Cleanup()
        {
            _requestClipsTimer.Stop();
            _requestClipsTimer.Tick -= RequestClipsTimer_Elapsed;
        }

        /// <summary>
        /// With cancelPrevious false, an in-flight request wins and this call returns. With true,
        /// the old request is flagged as cancelled and replaced. While the live area is in the
        /// viewport, the request ends at LiveTime instead of EndRange.
        /// </summary>
        private void RequestClipsForCurrentRange(bool cancelPrevious = false)
        {
            if (!ViewModel.IsVisible)
            {
                Log.Debug($"{nameof(RequestClipsForCurrentRange)} ignored because the scrubber is not visible.");
                _requestClipsOnVisibleChanged = true;
                return;
            }
            try
            {
                // The timer stays stopped while a request runs; only
                // UpdateRequestClipsTimerIsEnabled, called on completion, starts it again.
                _requestClipsTimer.Stop();
                if (_requestClipsCancelTokenSource != null)
                {
                    if (cancelPrevious)
                    {
                        Log.Info("Cancelling previous request.");
                        try
                        {
                            // The flag is read only after the lookup returns, in SendClipsRequest,
                            // so the old task still completes and its result is then discarded as
                            // cancelled.
                            try { _requestClipsCancelTokenSource.Cancel(); } catch(Exception e) { Log.DebugException(e); }
                        }
                        finally
                        {
                            // Clearing these lets the new request start now; the old token source
                            // is disposed later in its own completion's finally block.
                            _requestClipsTask = null;
                            _requestClipsCancelTokenSource = null;
                        }
                    }
                    else
                    {
                        Log.Info("Clips request ignored: A clips request is already running.");
                        return;
                    }

                }

                // With no data source, the shown clips are cleared rather than left from a
                // previous source.
                if (ViewModel.DataSourceViewModel == null)
                {
                    Clips = null;
                    return;
                }
                
                var clipsRequestEndRange = ViewModel.IsLiveAreaWithinViewPort ? ViewModel.LiveTime : ViewModel.EndRange; 

                _lastClipsRequest = DateTime.UtcNow;

                _requestClipsCancelTokenSource = new CancellationTokenSource();
                _requestClipsTask = SendClipsRequest(ViewModel.StartRange, clipsRequestEndRange, _requestClipsCancelTokenSource)
                     .ContinueWith(task =>
                     {
                         SendClipsRequestCompleted(task);
                     });
            }
            catch(Exception e)
            {
                Log.DebugException(e);
            }
        }

        /// <summary>
        /// Any lookup exception is logged and swallowed, so the result is always non-null, with
        /// Clips null on failure. Cancelled is sampled after the await, so it reflects cancellation
        /// requested during the lookup.
        /// </summary>
        private async Task<SendClipsRequestResult> SendClipsRequest(DateTime startRange, DateTime clipsRequestEndRange, CancellationTokenSource cancelTokenSource)
        {
            IReadOnlyCollection<IClipModel> list = null;
            try
            {
                list = await ViewModel.DataSourceViewModel.GetClipsAsync(startRange, clipsRequestEndRange);
            }
            catch (Exception e)
            {
                Log.DebugException(e);
            }

            return new SendClipsRequestResult
            {
                Clips = list,
                Cancelled = cancelTokenSource.IsCancellationRequested,
                CancellationTokenSource = cancelTokenSource
            };
        }

        /// <summary>
        /// A cancelled result leaves the shared fields alone, because by then they belong to the
        /// request that replaced it. A non-cancelled result applies any clips, re-arms polling and
        /// clears the in-flight state. Every path disposes this request's own token source.
        /// </summary>
        private void SendClipsRequestCompleted(Task<SendClipsRequestResult> task)
        {
            // A faulted lookup is caught in SendClipsRequest and arrives here with no clips, so
            // the timer is still re-armed below.
            if (task.Result == null) return;
            try
            {
                if (!task.Result.Cancelled)
                {
                    if(task.Result.Clips != null)
                    {
                        Clips = task.Result.Clips;
                        Log.Debug($"{Clips.Count} clip(s) returned.");
                        // A delivered result satisfies any refresh that was put off while the
                        // scrubber was hidden.
                        _requestClipsOnVisibleChanged = false;
                    }
                    else
                    {
                        Log.Debug("No clips returned.");
                    }
                    UpdateRequestClipsTimerIsEnabled();
                    // Restamping at completion starts the throttle window from when the result
                    // arrived, not from when it was asked for.
                    _lastClipsRequest = DateTime.UtcNow;
                    _requestClipsTask = null;
                    _requestClipsCancelTokenSource = null;
                }
                else
                {
                    Log.Debug("Clips request cancelled.");
                }
            }
            catch (Exception ex)
            {
                Log.DebugException(ex);
                // Mirrors the success path so a failure while applying the result does not leave a
                // request marked as running.
                if (!task.Result.Cancelled)
                {
                    _lastClipsRequest = DateTime.UtcNow;
                    _requestClipsTask = null;
                    _requestClipsCancelTokenSource = null;
                    UpdateRequestClipsTimerIsEnabled();
                }
            }
            finally
            {
                if (task.Result.CancellationTokenSource is not null)
                {
                    task.Result.CancellationTokenSource.Dispose();
                }
            }
        }

        /// <summary>
        /// Polling runs only while the live area is inside both the current range and the viewport
        /// and the scrubber is visible and active. Example: interval 10 s and last request 3 s ago
        /// gives no immediate request; the timer starts with the scope-based interval instead of
        /// the remaining 7 s. If the last request was 12 s ago, a request is queued now.
        /// </summary>
        public void UpdateRequestClipsTimerIsEnabled()
        {
            if (ViewModel.IsLiveAreaWithinCurrentRange
                && ViewModel.IsLiveAreaWithinViewPort
                && ViewModel.IsVisible
                && ViewModel.IsViewModelActive
                )
            {
                if (DateTime.UtcNow - _lastClipsRequest > _requestClipsTimer.Interval)
                {
                    _requestClipsForCurrentRangeDelayer.Execute(() =>
                    {
                        RequestClipsForCurrentRange();
                    });
                }
                else
                {
                    // Replacing Interval here also changes the window the elapsed-time check above
                    // uses on later calls.
                    _requestClipsTimer.Interval = GetRequestClipsTimerInterval();
                    _requestClipsTimer.Start();
                }
            }
            else
            {
                _requestClipsTimer.Stop();
            }
        }

        /// <summary>
        /// The timer is stopped at the start of each visible request, so polling keeps going only
        /// as long as completions re-arm it.
        /// </summary>
        private void RequestClipsTimer_Elapsed(object sender, EventArgs e)
        {
            _requestClipsForCurrentRangeDelayer.Execute(() =>
            {
                RequestClipsForCurrentRange();
            });
        }

        /// <summary>
        /// Picks the first scope in Scopes order whose Value is at least ScopeInMinutes, else 60 s.
        /// Example: Values 10, 60, 240 with ScopeInMinutes 45 selects the 60 scope.
        /// </summary>
        private TimeSpan GetRequestClipsTimerInterval()
        {
            var scope = ViewModel.Scopes.FirstOrDefault(s => ViewModel.ScopeInMinutes <= s.Value);
            return (scope != null) ? TimeSpan.FromSeconds(scope.RequestClipsIntervalInSeconds) : TimeSpan.FromSeconds(60.0);
        }

        /// <summary>
        /// Only VideoClipModel entries from AllClips count, and both ends are inclusive; the first
        /// match in collection order wins.
        /// </summary>
        public IClipModel GetCurrentClip()
        {
            return Clips?.FirstOrDefault(c => c is VideoClipModel && c.StartTime <= ViewModel.Position && c.EndTime >= ViewModel.Position);
        }

        /// <summary>
        /// Returns the earliest video clip that starts strictly after Position, or null if Clips is
        /// null or none does.
        /// </summary>
        public IClipModel GetNextClipInRange()
        {
            return Clips?.OfType<VideoClipModel>().Where(c => c.StartTime > ViewModel.Position).OrderBy(c => c.StartTime).ToList().FirstOrDefault();
        }

        /// <summary>
        /// Subtracting the 3 s buffer lets a jump from just inside a clip pass over that clip's own
        /// start. Example: Position 10:00:02 and a clip starting 10:00:00 give an adjusted
        /// 09:59:59, so that clip is skipped and the one before it is chosen.
        /// </summary>
        public IClipModel GetPreviousClipInRange()
        {
            var adjustedPosition = ViewModel.Position.Add(-CLIP_START_BUFFER);
            return Clips?.OfType<VideoClipModel>().Where(c => c.StartTime < adjustedPosition).OrderByDescending(c => c.StartTime).ToList().FirstOrDefault();
        }

        /// <summary>
        /// Uses the loaded clips first and asks the data source only when none lies ahead. Returns
        /// null with no data source.
        /// </summary>
        public async Task<IClipModel> GetNextClipAsync()
        {
            var nextClipInRange = GetNextClipInRange();
            if (nextClipInRange != null)
                return nextClipInRange;

            if (ViewModel.DataSourceViewModel != null)
                return await ViewModel.DataSourceViewModel.GetNextClipAsync(ViewModel.Position);

            return null;
        }

        /// <summary>
        /// The data source is asked with the same 3 s-adjusted position as the local search, so
        /// both apply the same rule.
        /// </summary>
        public async Task<IClipModel> GetPreviousVideoClipAsync()
        {
            var previousClipInRange = GetPreviousClipInRange();
            if (previousClipInRange != null)
                return previousClipInRange;

            if (ViewModel.DataSourceViewModel != null)
            {
                var adjustedPosition = ViewModel.Position.Add(-CLIP_START_BUFFER);
                return await ViewModel.DataSourceViewModel.GetPreviousClipAsync(adjustedPosition);
            }

            return null;
        }

        /// <summary>
        /// Reads return AllClips, manager clips plus pixel-search clips, but writes go only to
        /// ViewModel.Clips and are queued on the dispatcher. A read straight after a write may
        /// therefore still return the old list.
        /// </summary>
        private IReadOnlyCollection<IClipModel> Clips
        {
            get => ViewModel.AllClips;
            set => ViewModel.Dispatcher.Dispatch(() =>
            { ViewModel.Clips = value; });
        }

        /// <summary>
        /// Runs only the refresh that was skipped while hidden, not one on every show.
        /// </summary>
        internal void IsVisibleChanged()
        {
            if (ViewModel.IsVisible && _requestClipsOnVisibleChanged)
                RefreshClips();
        }

        /// <summary>
        /// Passes cancelPrevious true, so a refresh replaces an in-flight request instead of being
        /// dropped. Nothing happens without a valid range and a data source.
        /// </summary>
        public void RefreshClips()
        {
            if (ViewModel.IsValidRange() && ViewModel.DataSourceViewModel != null)
            {
                _requestClipsForCurrentRangeDelayer.Execute(() =>
                {
                    RequestClipsForCurrentRange(true);
                });
            }
        }

        /// <summary>
        /// Both ends are inclusive. With a dataSourceId, only clips whose SerDataSource.ID matches
        /// exactly (case-sensitive) count. An IndexOutOfRangeException during the scan returns
        /// false.
        /// </summary>
        internal bool ClipExistsAtPosition(DateTime position, string dataSourceId)
        {
            if (Clips == null)
                return false;

            try
            {
                return string.IsNullOrEmpty(dataSourceId)
                    ? Clips.Any(clip => clip != null && clip.StartTime <= position && clip.EndTime >= position)
                    : Clips.Any(clip => clip != null && clip.StartTime <= position && clip.EndTime >= position && clip.SerDataSource != null && string.Equals(dataSourceId, clip.SerDataSource.ID));
            }
            catch (IndexOutOfRangeException)
            {
                return false;
            }
        }

        /// <summary>
        /// The data source's cached clips are shown at once, before the async refresh replaces
        /// them.
        /// </summary>
        public void DataSourceModelChanged()
        {
            if (ViewModel.DataSourceViewModel != null && ViewModel.DataSourceViewModel.Clips != null && ViewModel.DataSourceViewModel.Clips.Count > 0)
            {
                //Fire an update to the clips list as soon as we can
                Clips = new ReadOnlyCollection<IClipModel>(ViewModel.DataSourceViewModel.Clips);
            }

            RefreshClips();
        }

        public void RangeChanged()
        {
            RefreshClips();
        }

        /// <summary>
        /// Compares to whole seconds only. Example: start 12:00:05.200 and Position 12:00:05.900
        /// return true.
        /// </summary>
        public bool IsPositionedAtStartOfClip(IClipModel clip)
        {
            if (clip.StartTime.Date == Position.Date)
            {
                if (clip.StartTime.Hour == Position.Hour)
                {
                    if (clip.StartTime.Minute == Position.Minute)
                    {
                        if (clip.StartTime.Second == Position.Second)
                            return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Same whole-second comparison as the start check, applied to EndTime.
        /// </summary>
        public bool IsPositionedAtEndOfClip(IClipModel clip)
        {
            if (clip.EndTime.Date == Position.Date)
            {
                if (clip.EndTime.Hour == Position.Hour)
                {
                    if (clip.EndTime.Minute == Position.Minute)
                    {
                        if (clip.EndTime.Second == Position.Second)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Inside a clip but not at its end second, this moves to that clip's end; otherwise it
        /// moves to the next loaded clip's start. Both the position and SeekToPosition are set to
        /// the same time.
        /// </summary>
        public void JumpToClipEndOrNextClip()
        {
            var currentClip = GetCurrentClip();
            if (currentClip == null || IsPositionedAtEndOfClip(currentClip))
            {
                // Jump to next clip start
                var nextClip = GetNextClipInRange();
                if (nextClip == null) return;

                ViewModel.SetPosition(nextClip.StartTime, false);
                ViewModel.SeekToPosition = nextClip.StartTime;
            }
            else
            {
                // Jump to current clip end
                ViewModel.SetPosition(currentClip.EndTime, false);
                ViewModel.SeekToPosition = currentClip.EndTime;
            }
        }

        /// <summary>
        /// Going back from outside a clip, or from a clip's start second, lands on the previous
        /// clip's end rather than its start, using the 3 s buffer.
        /// </summary>
        public void JumpToClipStartOrPreviousClip()
        {
            var currentClip = GetCurrentClip();
            if (currentClip == null || IsPositionedAtStartOfClip(currentClip))
            {
                // Jump to previous clip end
                var previousClip = GetPreviousClipInRange();
                if (previousClip == null) return;

                ViewModel.SetPosition(previousClip.EndTime, false);
                ViewModel.SeekToPosition = previousClip.EndTime;
            }
            else
            {
                // Jump to current clip start
                ViewModel.SetPosition(currentClip.StartTime, false);
                ViewModel.SeekToPosition = currentClip.StartTime;
            }
        }

        /// <summary>
        /// May query the data source past the loaded range; when no clip is found, the position is
        /// left unchanged.
        /// </summary>
        public async Task JumpToNextClipAsync()
        {
            var nextClip = await GetNextClipAsync();
            if (nextClip != null)
            {
                ViewModel.SetPosition(nextClip.StartTime, false);
                ViewModel.SeekToPosition = nextClip.StartTime;
            }
        }

        /// <summary>
        /// Unlike JumpToClipStartOrPreviousClip, this lands on the previous clip's start.
        /// </summary>
        public async Task JumpToPreviousClipAsync()
        {
            var clipToJumpTo = await GetPreviousVideoClipAsync();
            if (clipToJumpTo != null)
            {
                ViewModel.SetPosition(clipToJumpTo.StartTime, false);
                ViewModel.SeekToPosition = clipToJumpTo.StartTime;
            }
        }

        DateTime Position => ViewModel.Position;

        /// <summary>
        /// Shared by both previous-clip searches, so changing it moves both the local and data
        /// source lookups.
        /// </summary>
        static TimeSpan CLIP_START_BUFFER = TimeSpan.FromSeconds(3);
    }

    /// <summary>
    /// Carries one request's result to its completion handler, including the token source that
    /// handler must dispose.
    /// </summary>
    internal class SendClipsRequestResult
    {
        public IReadOnlyCollection<IClipModel> Clips { get; set; }
        public bool Cancelled { get; set; }
        public CancellationTokenSource CancellationTokenSource { get; set; }
    }
}
