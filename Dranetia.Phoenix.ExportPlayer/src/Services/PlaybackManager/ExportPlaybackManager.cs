/*
 * Keeps playback of exported clips in step across one or more cells that share a single scrubber,
 * where PlaybackSpeed 0 means paused. Play, pause, seek and jump send the same PlayParameter,
 * built from the scrubber position and the clock's current instant, to every loaded cell's
 * playback controller, so the panes run from one position. A periodic task on the UI scheduler
 * moves the scrubber to follow the first loaded cell and stops playback at the combined clip
 * bounds. Scrubber drags and seek requests come back in as a replay at the current speed.
 * Initialize must run before events and observables are wired; Unsubscribe and Dispose tear them
 * down.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Concurrency;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows.Input;
using NodaTime;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Extensions.CollectionExtensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Common.Threading;
using Dranetia.Phoenix.Common.Threading.Tasks;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.ExportPlayer.DataTypes;
using Dranetia.Phoenix.ExportPlayer.Models;
using Dranetia.Phoenix.ExportPlayer.Utils;
using Dranetia.Phoenix.ExportPlayer.ViewModels;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Tucson.Core;
using Timer = System.Timers.Timer;

namespace Dranetia.Phoenix.ExportPlayer.Services.PlaybackManager
{
    public class ExportPlaybackManager : ExportPlaybackManagerBase
    {
        /// <summary>
        /// Rate at which drag positions are sampled into seeks, so a drag replays the cells at most
        /// twice a second.
        /// </summary>
        private static readonly TimeSpan SEEK_TIMER_INTERVAL = TimeSpan.FromMilliseconds(500);
        /// <summary>
        /// Period of the scheduled UpdateScrubberPosition call that moves the scrubber to follow
        /// playback.
        /// </summary>
        private static readonly TimeSpan SCRUBBER_UPDATE_PERIOD = TimeSpan.FromMilliseconds(100);
        /// <summary>
        /// Limit given to each controller operation in DoPlayback; past it the operation is logged
        /// and no longer awaited.
        /// </summary>
        private static readonly TimeSpan PLAYBACK_OPERATION_TIMEOUT = TimeSpan.FromSeconds(5);

        /// <summary>
        /// The subscriptions start as Disposable.Empty so Unsubscribe can dispose them even before
        /// CreateSubscriptions has run.
        /// </summary>
        private IDisposable _dragStoppedSubscription = Disposable.Empty;
        private IDisposable _dragSubscription = Disposable.Empty;
        private IDisposable _seekSubscription = Disposable.Empty;
        private IDisposable _updateScrubberSchedule = Disposable.Empty;
        private readonly IEnumerable<ExportCellViewModel> _viewModels;

        /// <summary>
        /// One-shot watches keyed by cell Id that reset a cell once the scrubber passes its clip's
        /// start; AddOrUpdate in WatchForClipStart keeps at most one per cell.
        /// </summary>
        private readonly ConcurrentDictionary<Guid, IDisposable> _startTimeSubscriptions = new ConcurrentDictionary<Guid, IDisposable>();
        private readonly IClock _clock;
        private readonly IScheduler _scheduler;

        private bool _isMultiUpMode;
        public bool IsMultiUpMode
        {
            get => _isMultiUpMode;

            set
            {
                // Entering multi-up arms the flag that makes the next clip change put the scrubber
                // back at ClipStart; any playback command clears it again.
                _resetScrubberPositionOnDrapAndDropInMultiUpMode = value;
                Set(ref _isMultiUpMode, value);
            }
        }

        /// <summary>
        /// Computed from the cells, so ClipChanged and LoadSingleClip raise the change notification
        /// themselves.
        /// </summary>
        public bool IsFileOpened => _viewModels.Any(viewModel => viewModel.IsFileLoaded);

        public event EventHandler<EndReachedEventArgs> ClipEndReached;

        public ExportPlaybackManager(IEnumerable<ExportCellViewModel> viewModels, IDispatcher dispatcher,
            ISchedulerFactory schedulerFactory, IClock clock)
            : base(dispatcher)
        {
            _viewModels = viewModels;
            _scheduler = schedulerFactory.GetUIScheduler();
            _clock = clock;
            PlaybackSpeed = 1.0f;
        }

        public override Task StopPlayer()
        {
            // Clears every cell, loaded or not, and completes only when all clears have finished.
            IEnumerable<Task> clipClosing = _viewModels.Select(vm => vm.ClearClip());

            return Task.WhenAll(clipClosing);
        }

        public override ExportClipModel CurrentExportClipFileInfo
        {
            get;
            set;
        }

        public override void Dispose()
        {
            base.Dispose();

            // Runs after base teardown and releases the scrubber timer, observers, start-time
            // watches and ClipChanged handlers.
            Unsubscribe();
        }

        public void Unsubscribe()
        {
            // Each watch is disposed before the map is cleared so no pending one-shot can still
            // reset a cell.
            _startTimeSubscriptions.ForEach(kvp => kvp.Value.Dispose());
            _startTimeSubscriptions.Clear();

            _updateScrubberSchedule.Dispose();
            _dragSubscription.Dispose();
            _dragStoppedSubscription.Dispose();
            _seekSubscription.Dispose();

            _viewModels.ForEach(vm =>
            {
                vm.ClipChanged -= ClipChanged;
            });
        }

        public override void Initialize()
        {
            base.Initialize();

            // CreateSubscriptions calls Unsubscribe first, so calling Initialize again replaces
            // the handlers instead of adding a second set.
            CreateSubscriptions();
        }

        protected override async Task ExecutePlayPauseCommand()
        {
            _resetScrubberPositionOnDrapAndDropInMultiUpMode = false;
            // Paused goes to normal forward speed 1; any other speed, reverse included, pauses.
            if (PlaybackSpeed == 0)
            {
                await Play(1f);
            }
            else
            {
                await Pause();
            }
        }

        private bool IncludeFractionalSpeeds()
        {
            // Holding either Shift key opts the fast-forward and fast-reverse commands into the
            // fractional speed steps.
            return Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);
        }

        protected override Task ExecuteFastForwardCommand()
        {
            return FastForward(IncludeFractionalSpeeds());
        }

        public Task FastForward(bool includeFractionalSpeeds=false)
        {
            _resetScrubberPositionOnDrapAndDropInMultiUpMode = false;
            double speed;
            // Below normal speed (paused, reverse or a fraction) plain fast-forward goes straight
            // to 1.0; e.g. from 0 without Shift the result is 1.0.
            if (PlaybackSpeed < 1)
            {
                speed = 1.0f;
                if (includeFractionalSpeeds)
                {
                    speed = FASTFORWARD_FRACTIONAL_SPEEDS.Next(PlaybackSpeed);

                    // When the fractional step leaves the speed unchanged, the speed goes to 1.0
                    // so the command still has an effect.
                    if (speed == PlaybackSpeed)
                    {
                        speed = 1.0f;
                    }
                }
            }
            else
            {
                speed = FASTFORWARD_SPEEDS.Next(PlaybackSpeed);
            }

            return Play(speed);
        }

        protected override Task ExecuteFastReverseCommand()
        {
            return FastReverse(IncludeFractionalSpeeds());
        }

        public Task FastReverse(bool includeFractionalSpeeds=false)
        { 
            _resetScrubberPositionOnDrapAndDropInMultiUpMode = false;
            double speed;
            // With Shift held and the speed above the first reverse speed, the step is taken from
            // the fractional reverse steps; otherwise from the full reverse steps.
            if (PlaybackSpeed > FASTREVERSE_SPEEDS[0] && includeFractionalSpeeds)
            {
                speed = FASTREVERSE_FRACTIONAL_SPEEDS.Next(PlaybackSpeed);
                // An unchanged fractional result falls back to the first full reverse speed so the
                // command still has an effect.
                if (speed == PlaybackSpeed)
                {
                    speed = FASTREVERSE_SPEEDS[0];
                }
            }
            else
            {
                speed = FASTREVERSE_SPEEDS.Next(PlaybackSpeed);
            }

            return Play(speed);
        }


        private void ClipChanged(object sender, ClipChangedEventArgs args)
        {
            // The cell's old clip no longer needs its start watch; a new one is set up below if a
            // new clip arrived.
            _startTimeSubscriptions.TryRemove(args.CellId, out var subscription);
            subscription?.Dispose();

            UpdateDuration();

            // Bounds are inclusive, so a scrubber sitting exactly on ClipStart is also snapped and
            // replayed.
            if (ScrubberViewModel.Position >= ScrubberViewModel.ClipEnd ||
                ScrubberViewModel.Position <= ScrubberViewModel.ClipStart)
            {
                // The periodic update is stopped before the scrubber is snapped, then rescheduled;
                // ScheduleScrubberUpdate overwrites the field, so without this dispose the old
                // schedule would keep running.
                _updateScrubberSchedule.Dispose();
                ScrubberViewModel.Position = ScrubberViewModel.ClipStart;

                // Not awaited; the replay at the current speed restarts all cells from the new
                // ClipStart while the handler goes on.
                Play(PlaybackSpeed).RunAsync();
                ScheduleScrubberUpdate();
            }

            if (args.NewClipFileInfo != null)
            {
                WatchForClipStart(args.CellId, args.NewClipFileInfo);
                // The handler writes the chosen parameter back onto the event args for the raiser
                // to use, and takes its speed so PlaybackSpeed matches the new clip's state.
                args.AddPlayParameter = GetPlayParameterForNewClip(args.NewClipFileInfo);
                PlaybackSpeed = args.AddPlayParameter.Speed;
            }

            // Set by entering multi-up mode and cleared by any play, seek or step, so only clip
            // changes made before the user acts reset the scrubber.
            if (IsMultiUpMode && _resetScrubberPositionOnDrapAndDropInMultiUpMode)
            {
                ScrubberViewModel.Position = ScrubberViewModel.ClipStart;
            }

            UpdateCurrentVcrMode();

            NotifyPropertyChanged(nameof(IsFileOpened));

            UpdateScrubberClips();
        }

        private void UpdateScrubberClips()
        {
            // Rebuilds the scrubber's drawn clip list from scratch so cleared cells disappear,
            // then redraws once.
            ScrubberViewModel.ClearClipsToDraw();
            List<ExportClipModel> clipsToDraw = GetLoadedViewModels()
                .Select(vm => vm.CurrentClip)
                .ToList();

            foreach (var clip in clipsToDraw)
            {
                ScrubberViewModel.AddClipToDraw(clip);
            }

            ScrubberViewModel.Redraw();
        }

        private void WatchForClipStart(Guid cellId, ExportClipModel clip)
        {
            DateTime clipStartTime = clip.Metadata.StartTime;
            // A clip that already started at or before the scrubber needs no watch.
            if (clipStartTime <= ScrubberViewModel.Position)
            {
                // file past position, don't wait
                return;
            }

            // Fires on the first Position change that moves the scrubber strictly past the clip
            // start; Take(1) then completes the subscription.
            IDisposable subscription = ScrubberViewModel.PropertyChangedObservable
                .Where(propChangedArgs => propChangedArgs.PropertyName == nameof(ScrubberViewModel.Position) &&
                    ScrubberViewModel.Position > clipStartTime)
                .Take(1)
                .Subscribe(propChangedArgs =>
                {
                    // The cell is looked up again by Id at fire time because its clip may have
                    // been cleared since the watch was made.
                    ExportCellViewModel currentViewModel = _viewModels.FirstOrDefault(vm => vm.Id == cellId);

                    if (currentViewModel == null || !currentViewModel.IsFileLoaded)
                    {
                        return;
                    }
                    currentViewModel.TucsonController.Reset();
                });

            // Replacing an existing watch disposes it so a cell never has two pending resets.
            _startTimeSubscriptions.AddOrUpdate(cellId, subscription, (id, existingSub) =>
            {
                existingSub.Dispose();
                return subscription;
            });
        }

        /// <summary>
        /// Returns a PlayParameter which can be added to a LinkGroup
        /// </summary>
        /// <param name="info">The clip that is definitive about what playback parameters are needed for the input clip</param>
        /// <returns>A play parameter to be added to a link group</returns>
        private PlayParameter GetPlayParameterForNewClip(ExportClipModel info)
        {
            // Any loaded cell with a controller means playback is already running, and a new clip
            // must join its timeline instead of starting fresh.
            ExportCellViewModel current = GetLoadedViewModels().FirstOrDefault(vm => vm.TucsonController != null);
            if (current == null)
            {
                // First clip was loaded
                if (IsMultiUpMode)
                {
                    return new PlayParameter(0.0f, Instant.FromDateTimeUtc(info.Metadata.StartTime), _clock.GetCurrentInstant(),
                        DecoderOperation.Pause, 1.0);
                }

                return new PlayParameter(1.0f, Instant.FromDateTimeUtc(info.Metadata.StartTime), _clock.GetCurrentInstant(),
                DecoderOperation.Play, 1.0);
            }

            // A copy is returned so the new cell's parameter can be changed without touching the
            // running controller's.
            return current.TucsonController.PlaybackController.LastRequestedPlayParameter.MakeCopy();
        }

        private void UpdateDuration()
        {
            if (!IsFileOpened)
            {
                return;
            }

            // The range spans every cell with a clip; e.g. clips 10:00–10:05 and 10:03–10:10 give
            // ClipStart 10:00, ClipEnd 10:10 and Duration 10 minutes.
            DateTime clipStart = _viewModels.Where(vm => vm.CurrentClip != null)
                .Min(vm => vm.CurrentClip.Metadata.StartTime);
            DateTime clipEnd = _viewModels.Where(vm => vm.CurrentClip != null).Max(vm => vm.CurrentClip.Metadata.EndTime);
            Duration = clipEnd - clipStart;

            ScrubberViewModel.ClipStart = clipStart;
            ScrubberViewModel.ClipEnd = clipEnd;
        }

        public async Task LoadSingleClip(ExportClipModel clip)
        {
            if (IsMultiUpMode)
            {
                // Single-clip loading only targets the first cell, which is refused in multi-up
                // mode.
                throw new InvalidOperationException("Cannot load single clip in multi up mode");
            }

            // First throws if the cell sequence is empty.
            await _viewModels.First().LoadClip(clip);

            // A freshly loaded single clip is treated as playing at normal speed.
            PlaybackSpeed = 1.0f;
            UpdateCurrentVcrMode();
            NotifyPropertyChanged(nameof(IsFileOpened));
        }

        public Task NextClip()
        {
            return GoToTime(GetDateTimeOfNextClip());
        }

        public Task PreviousClip()
        {
            return GoToTime(GetDateTimeOfPreviousClip());
        }

        public Task GoToEndOfPreviousClip()
        {
            // The first loaded cell with a controller supplies the position, as in the other
            // navigation methods.
            ExportCellViewModel current = GetLoadedViewModels().FirstOrDefault(vm => vm.TucsonController != null);
            if (current == null)
            {
                return Task.CompletedTask;
            }

            Instant currentPosition = CurrentPlaybackPosition(current);
            
            // Picks the latest clip end strictly before the current position; e.g. at 10:07 with
            // ends 10:05 and 10:10 the target is 10:05.
            IEnumerable<Instant> endTimes = GetLoadedViewModels()
                .Select(vm => Instant.FromDateTimeUtc(vm.CurrentClip.Metadata.EndTime))
                .Where(endTime => endTime < currentPosition)
                .OrderByDescending(s => s);

            if (!endTimes.Any())
            {
                return Task.CompletedTask;
            }

            var endTime = endTimes.First().ToDateTimeUtc();

            return GoToTime(endTime);
        }

        public async Task PeformPlayWithCurrentPlaySpeed()
        {
            // Replays every loaded cell from the scrubber position at the unchanged speed, which
            // also resynchronises them.
            await Play(PlaybackSpeed);
        }

        private async Task GoToTime(DateTime? startTime)
        {
            // A null target, from having no next or previous clip, leaves the position untouched.
            if (startTime.HasValue)
            {
                // The scrubber is moved first because Play reads its position as the start of
                // every cell.
                ScrubberViewModel.Position = startTime.Value;
                await SeekToCurrentScrubberPosition();
            }
        }

        /// <summary>
        /// Returns a DateTime representing the next clip time
        /// </summary>
        /// <returns>DateTime value of the next loaded CurrentClip</returns>
        public DateTime? GetDateTimeOfNextClip()
        {
            ExportCellViewModel current = GetLoadedViewModels().FirstOrDefault(vm => vm.TucsonController != null);
            if (current == null)
            {
                return null;
            }

            DateTime currentPosition = CurrentPlaybackPosition(current).ToDateTimeUtc();

            // Scans every cell with a clip, not only loaded ones, for the earliest start strictly
            // after the current position.
            IEnumerable<ExportCellViewModel> clipsAfterCurrentPos =
                _viewModels.Where(vm => vm.CurrentClip != null && currentPosition.CompareTo(vm.CurrentClip.Metadata.StartTime) < 0);
            if (clipsAfterCurrentPos.Count() > 0)
            {
                return clipsAfterCurrentPos.Min(vm => vm.CurrentClip.Metadata.StartTime);
            }
            return null;
        }

        /// <summary>
        /// Returns a DateTime representing the last clip time
        /// </summary>
        public DateTime? GetDateTimeOfPreviousClip()
        {
            ExportCellViewModel current = GetLoadedViewModels().FirstOrDefault(vm => vm.TucsonController != null);
            if (current == null)
            {
                return null;
            }
            Instant currentPosition = CurrentPlaybackPosition(current);

            // Start times strictly before the current position, newest first.
            IEnumerable<Instant> startTimes = GetLoadedViewModels()
                .Select(vm => Instant.FromDateTimeUtc(vm.CurrentClip.Metadata.StartTime))
                .Where(startTime => startTime < currentPosition)
                .OrderByDescending(s => s);

            if (!startTimes.Any())
            {
                return null;
            }

            if (startTimes.Count() == 1)
            {
                return startTimes.First().ToDateTimeUtc();
            }

            // I'm at the very beginning of the clip no matter what
            Instant firstStartTime = startTimes.First();

            // The grace window after the latest start is the speed in seconds, truncated to whole
            // seconds, with paused counted as 1; e.g. at speed 2, a start of 10:00:00 and position
            // 10:00:01.5, the second-latest start is returned.
            double seconds = this.PlaybackSpeed == 0 ? 1 : this.PlaybackSpeed;
            // The cast truncates, so at speed 0.5 the window is zero and only a position exactly
            // at the latest start skips back.
            if (currentPosition <= firstStartTime + NodaTime.Duration.FromSeconds((int) seconds))
            {
                startTimes = startTimes.Skip(1);
            }

            return startTimes.First().ToDateTimeUtc();
        }

        /// <summary>
        /// Check TimeMode EN-25907 before potentially modifying.
        /// </summary>
        private Instant CurrentPlaybackPosition(ExportCellViewModel viewModel)
        {
            PlayParameter lastRequestParam = viewModel.TucsonController.PlaybackController.LastRequestedPlayParameter;
            // While a cell is running, its position is extrapolated from the last requested
            // parameter and the clock; when paused the scrubber is the reference.
            if (!lastRequestParam.IsPaused())
            {
                return lastRequestParam.GetCurrentPlaybackTime(_clock);
            }

            return Instant.FromDateTimeUtc(ScrubberViewModel.Position);

        }

        private bool _resetScrubberPositionOnDrapAndDropInMultiUpMode;

        /// <summary>
        /// Compare the playback position from only one pane to the scrubber.
        /// Change this method with care. Read the comments in CurrentPlaybackPosition and TimeMode EN-25907.
        /// We intentionally and explicitly are using only the 1st pane to update the scrubber.
        /// </summary>
        private void UpdateScrubberPosition()
        {
            // A drag owns the scrubber; overwriting Position here would fight the user's hand.
            if (ScrubberViewModel.IsDragging)
            {
                return;
            }

            ExportCellViewModel current = GetLoadedViewModels().FirstOrDefault(vm => vm.TucsonController != null);
            if (current == null)
            {
                return;
            }

            // Reaching the combined end pins the scrubber there, marks playback paused and issues
            // a seek, which at speed 0 queues every cell paused at the end.
            if (ScrubberViewModel.Position >= ScrubberViewModel.ClipEnd)
            {
                ScrubberViewModel.Position = ScrubberViewModel.ClipEnd;
                PlaybackSpeed = 0.0f;
                UpdateCurrentVcrMode();
                SeekToCurrentScrubberPosition().RunAsync();
            }
            else if (ScrubberViewModel.Position < ScrubberViewModel.ClipStart)
            {
                ScrubberViewModel.Position = ScrubberViewModel.ClipStart;
                PlaybackSpeed = 0.0f;
                UpdateCurrentVcrMode();
                SeekToCurrentScrubberPosition().RunAsync();
            }
            else
            {
                // Between the bounds the scrubber follows only the first loaded cell's
                // extrapolated position.
                DateTime startTime = CurrentPlaybackPosition(current).ToDateTimeUtc();

                ScrubberViewModel.Position = startTime;
            }
        }

        public async Task Pause()
        {
            IList<ExportCellViewModel> loadedViewModels = GetLoadedViewModels();

            // The scrubber position at the moment of pausing becomes the shared resting point for
            // all cells.
            Instant pausePosition = Instant.FromDateTimeUtc(ScrubberViewModel.Position);
            PlayParameter queueParam = new PlayParameter(0.0,
                    pausePosition, _clock.GetCurrentInstant(), DecoderOperation.Pause, 1.0);

            // Cells are only told to pause when something is moving; either way speed becomes 0
            // and the VCR state is refreshed.
            if (PlaybackSpeed != 0)
            {
                // All cells pause concurrently, and each one pauses before queuing the paused
                // parameter at the same position.
                await Task.WhenAll(loadedViewModels.Select(async viewModel =>
                                {
                                    await DoPlayback(viewModel, playbackController => playbackController.Pause(pausePosition));

                                    await DoPlayback(viewModel, playbackController => playbackController.Queue(queueParam));
                                }));
            }

            PlaybackSpeed = 0.0f;
            UpdateCurrentVcrMode();
        }

        public async Task Jump(int seconds)
        {
            try {
                // Targets beyond the range are clamped; e.g. scrubber 10:09:55, end 10:10:00 and
                // +10 seconds give 10:09:59.750.
                DateTime position = ScrubberViewModel.Position.AddSeconds(seconds);
                if (position > ScrubberViewModel.ClipEnd)
                {
                    position = ScrubberViewModel.ClipEnd.Subtract(TimeSpan.FromMilliseconds(250));
                    if (PlaybackSpeed > 0)
                    {
                        // Forward play is stopped at the end, so GoToTime's replay at speed 0
                        // leaves the cells paused there; a reverse speed is kept.
                        PlaybackSpeed = 0;
                    }
                }
                else if (position < ScrubberViewModel.ClipStart)
                {
                    position = ScrubberViewModel.ClipStart;
                    // At the start only reverse play is stopped, so forward play continues from
                    // ClipStart.
                    if (PlaybackSpeed < 0)
                    {
                        PlaybackSpeed = 0;
                    }
                }

                // An unchanged target, such as a backward jump already at ClipStart, triggers no
                // replay.
                if (position != ScrubberViewModel.Position)
                {
                    await GoToTime(position);
                }
            } catch (Exception e)
            {
                Log.WarnException(e);
            }
        }

        /// <summary>
        /// Plays the current clip at the corresponding speed.
        /// </summary>
        public async Task Play(double speed)
        {
            try
            {
                List<ExportCellViewModel> loadedViewModels = GetLoadedViewModels();

                //Get the position right before we play. 
                Instant playPosition = Instant.FromDateTimeUtc(ScrubberViewModel.Position);

                // Every cell gets the same start position and the same clock instant, which keeps
                // their timelines aligned.
                PlayParameter playParam = new PlayParameter(speed,
                    playPosition, _clock.GetCurrentInstant(), DecoderOperation.Play, 1.0);

                //Queue the parameter up to start later at the same time.
                PlayParameter queueParam = playParam.MakeCopy();
                // The queued copy is paused but remembers the speed to resume at; paused requests
                // resume at 1.
                queueParam.Speed = 0;
                queueParam.ResumeSpeed = (speed == 0) ? 1 : speed;

                Func<ExportCellViewModel, Task> playAction = async (viewModel) =>
                {
                    // PlaybackSpeed still holds the previous speed here, so only cells that were
                    // moving are paused first.
                    if (PlaybackSpeed != 0)
                    {
                        await DoPlayback(viewModel, playbackController => playbackController.Pause(playPosition));
                    }

                    await DoPlayback(viewModel, playbackController => playbackController.Queue(queueParam));

                    // A speed of 0 ends with the cells queued and paused at the new position,
                    // which is how a seek works while paused.
                    if (speed != 0)
                    {
                        await DoPlayback(viewModel, playbackController => playbackController.Play(playParam, true));
                    }
                };

                //Play all queued videos
                await loadedViewModels.ForEachTask(vm => playAction(vm));

                // Speed and VCR state change only after all cells finished; a failure is logged
                // and leaves PlaybackSpeed unchanged.
                PlaybackSpeed = speed;
                UpdateCurrentVcrMode();
            }
            catch (Exception e)
            {
                Log.WarnException(e);
            }
        }

        private List<ExportCellViewModel> GetLoadedViewModels()
        {
            // A fresh list each call, so callers see the set of loaded cells at that moment.
            return _viewModels.Where(vm => vm.IsFileLoaded).ToList();
        }

        private void CreateSubscriptions()
        {
            Unsubscribe();

            _viewModels.ForEach(vm =>
            {
                vm.ClipChanged += ClipChanged;
            });

            // EndReached is forwarded only when not in multi-up mode, judged by the mode at
            // Initialize time.
            if (IsMultiUpMode == false)
            {
                _viewModels.ForEach(vm => vm.EndReached += OnClipEndReached);
            }
            ScheduleScrubberUpdate();

            // Drag positions are sampled every 500 ms and handled on a new thread, so a long drag
            // yields periodic seeks rather than one per move.
            _dragSubscription = ScrubberViewModel.DragPositionObservable
                .Sample(SEEK_TIMER_INTERVAL)
                .ObserveOn(NewThreadScheduler.Default)
                .Subscribe(position => SeekToCurrentScrubberPosition().RunAsync());

            // When a drag ends the scrubber may have jumped past or before clip starts, so all
            // start watches are rebuilt.
            _dragStoppedSubscription = ScrubberViewModel.PropertyChangedObservable
                .Where(propArgs => propArgs.PropertyName == nameof(ScrubberViewModel.IsDragging) && !ScrubberViewModel.IsDragging)
                .Subscribe(propArgs => RebuildStartTimeSubscriptions());

            _seekSubscription = ScrubberViewModel.SeekToPositionObservable
                .Subscribe(position =>
                {
                    // Seek requests during a drag are left to the sampled drag stream.
                    if (ScrubberViewModel.IsDragging)
                    {
                        return;
                    }

                    SeekToCurrentScrubberPosition().RunAsync();
                    RebuildStartTimeSubscriptions();
                });
        }

        private void OnClipEndReached(object sender, EndReachedEventArgs e)
        {
            // Subscribers receive the speed that was active when the clip ended.
            e.LastPlaySpeed = PlaybackSpeed;
            ClipEndReached?.Invoke(this, e);
        }

        private void ScheduleScrubberUpdate()
        {
            _updateScrubberSchedule = _scheduler.SchedulePeriodic(SCRUBBER_UPDATE_PERIOD, UpdateScrubberPosition);
        }

        /// <summary>
        /// Unlike Unsubscribe, this leaves other subscriptions alone and recreates a watch for
        /// every loaded cell against the new position.
        /// </summary>
        private void RebuildStartTimeSubscriptions()
        {
            _startTimeSubscriptions.ForEach(kvp => kvp.Value.Dispose());
            _startTimeSubscriptions.Clear();

            _viewModels.Where(vm => vm.IsFileLoaded).ForEach(vm => WatchForClipStart(vm.Id, vm.CurrentClip));
        }

        private Task SeekToCurrentScrubberPosition()
        {
            _resetScrubberPositionOnDrapAndDropInMultiUpMode = false;
            // Seeking is a replay from the scrubber position at the current speed, paused or not.
            return Play(PlaybackSpeed);
        }

        protected override Task ExecuteStepBackwardCommand()
        {
            _resetScrubberPositionOnDrapAndDropInMultiUpMode = false;
            // Each backward step moves 500 ms back from the scrubber position.
            long increment = -500;

            return ExecuteStepCommand(increment, StepBackward);
        }

        protected override async Task ExecuteStepForwardCommand()
        {
            _resetScrubberPositionOnDrapAndDropInMultiUpMode = false;
            // Both calls use increment 0: the first cell is stepped one frame and moves the
            // scrubber to that frame, then every cell steps to that scrubber time.
            await ExecuteStepCommand(0, StepMasterByFrame);
            await ExecuteStepCommand(0, StepForward);
        }

        private async Task ExecuteStepCommand(long increment, Func<IPlaybackController, Instant, Task> stepFunction, [CallerMemberName] string operationName = "")
        {
            // Stepping only works from pause, so a playing session is paused first.
            if (PlaybackSpeed != 0)
            {
                await Pause();
            }

            await Step(increment, stepFunction, operationName);

            // The scrubber and VCR state are refreshed at once instead of waiting for the next
            // periodic update.
            UpdateScrubberPosition();
            UpdateCurrentVcrMode();
        }

        public override void OnPositionChanged(double position)
        {
        }

        /// <summary>
        /// Only the 1st controller is stepped by a frame; the scrubber follows its last frame time.
        /// </summary>
        private async Task StepMasterByFrame(IPlaybackController playbackController, Instant stepToTime)
        {
            List<ExportCellViewModel> loadedViewModels = GetLoadedViewModels();
            ExportCellViewModel firstViewModel = loadedViewModels.FirstOrDefault(viewModel => viewModel.IsExistingRecording);
            // Step calls this for every loaded cell, but only the first loaded existing recording
            // is stepped by a frame; for the others it returns at once.
            if (playbackController != firstViewModel?.TucsonController?.PlaybackController)
            {
                return;
            }

            await playbackController.StepFrameForward();
            await firstViewModel.TucsonController.UpdateVideoInformation();
            VideoDetail videoDetail = firstViewModel.TucsonController.GetVideoDetail();

            // Without video detail the scrubber stays where it is.
            ScrubberViewModel.Position = videoDetail?.LastFrameTime.ToDateTimeUtc() ?? ScrubberViewModel.Position;
        }

        private Task StepForward(IPlaybackController playbackController, Instant stepToTime)
        {
            return playbackController.StepForward(stepToTime);
        }

        private Task StepBackward(IPlaybackController playbackController, Instant stepToTime)
        {
            return playbackController.StepBackward(stepToTime);
        }

        private async Task Step(long increment, Func<IPlaybackController, Instant, Task> stepFunction, string operationName)
        {
            //at least one viewmodel should be loaded AND it needs to be the most recent recording
            List<ExportCellViewModel> loadedViewModels = GetLoadedViewModels();
            ExportCellViewModel firstViewModel = loadedViewModels.FirstOrDefault(viewModel => viewModel.IsExistingRecording);
            // A step needs a loaded cell marked as an existing recording to act as the reference.
            if (!loadedViewModels.Any() || firstViewModel == null)
            {
                return;
            }
            Log.Debug($"{operationName}: ");
            Log.Debug($"Increment: {increment}");
        

            // On the first step after other operations, the scrubber is first moved to the
            // decoder's last shown frame so the step counts from the visible frame, not an
            // extrapolated time.
            if (IsFirstStepInSequence(firstViewModel, DecoderOperation.Stepped))
            {
                await firstViewModel.TucsonController.UpdateVideoInformation();
                VideoDetail videoDetail = firstViewModel.TucsonController.GetVideoDetail();

                ScrubberViewModel.Position = videoDetail?.LastFrameTime.ToDateTimeUtc() ?? ScrubberViewModel.Position;
                Log.Debug($"    VXDLastFrameTime    ={videoDetail?.LastFrameTime.ToDateTimeUtc():MM/dd/yyyy hh:mm:ss.fff}");
            }

            // For example, scrubber 10:00:01.000 and increment -500 give a step target of
            // 10:00:00.500.
            DateTime desiredPosition = ScrubberViewModel.Position.AddMilliseconds(increment);
            Instant stepToInstant = Instant.FromDateTimeUtc(desiredPosition);

            // Used only for the debug log below.
            Instant controllerPosition = CurrentPlaybackPosition(firstViewModel);

            Log.Debug($"    Controller Position ={controllerPosition.ToDateTimeUtc():MM/dd/yyyy hh:mm:ss.fff}");
            Log.Debug($"    Stepping To         ={desiredPosition:MM/dd/yyyy hh:mm:ss.fff}");
            Log.Debug($"    Scrubber Position   ={ScrubberViewModel.Position:MM/dd/yyyy hh:mm:ss.fff}");
            // All loaded cells step to the same instant concurrently.
            await Task.WhenAll(loadedViewModels.Select(viewModel => DoPlayback(viewModel, controller => stepFunction(controller, stepToInstant))));
        }

        private bool IsFirstStepInSequence(ExportCellViewModel vm, DecoderOperation operation)
        {
            // Compares with the operation of the last requested parameter, so a second step in a
            // row is no longer the first.
            return vm.TucsonController.PlaybackController.LastRequestedPlayParameter.DecoderOperation != operation;
        }

        private async Task DoPlayback(ExportCellViewModel viewModel, Func<IPlaybackController, Task> playbackOperation)
        {
            ITucsonController tucsonController = viewModel.TucsonController;

            // Cells without a controller are skipped, so callers can pass every loaded cell.
            if (tucsonController == null)
            {
                return;
            }

            try
            {
                // Cancellation and timeouts are logged and swallowed, so one stuck cell does not
                // fault the callers' Task.WhenAll; other exceptions reach the caller.
                await playbackOperation(tucsonController.PlaybackController).TimeoutAfter(PLAYBACK_OPERATION_TIMEOUT);
            }
            catch (TaskCanceledException)
            {
                Log.Debug($"Task was cancelled for {tucsonController.Id}.");
            }
            catch (TimeoutException)
            {
                Log.Debug($"Task timed out for {tucsonController.Id}.");
            }
        }
    }
}
