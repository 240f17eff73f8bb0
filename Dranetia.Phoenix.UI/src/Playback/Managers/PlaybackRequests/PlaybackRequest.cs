/*
 * Base for playback requests. Run checks the token, calls the subclass's RunInternal and then
 * completes Task, while OnCancelled cancels Task instead. RunPlaybackCommand sends one command to
 * each current member, skipping members without a controller, and skipping all members when
 * commands are suspended or a member lacks permission outside Live; the outcome of each member's
 * command is absorbed, so the batch itself does not fault. PauseInternal pauses every member and
 * can then read the master's actual time and queue all members to it. The timeout is read from
 * settings once, when the request is constructed.
 */
using Humanizer;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Properties;
using Dranetia.Phoenix.UI.Tucson.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests
{
    /// <summary>
    /// An abstract base for requests that issue commands to playback.
    /// </summary>
    public abstract class PlaybackRequest : IPlaybackRequest
    {
        /// <summary>
        /// Backs Task. Run completes it after RunInternal returns and OnCancelled cancels it; both
        /// use the Try methods, so whichever happens first decides the outcome and the other is a
        /// no-op. If RunInternal throws, the exception leaves Run before the completion is set.
        /// </summary>
        private readonly TaskCompletionSource<Unit> _sequenceCompletion;

        #region Protected

        /// <summary>
        /// The playback settings.
        /// </summary>
        protected IPlaybackRequestAbilities PlaybackAbilities { get; }

        #endregion Protected

        #region IPlaybackRequest

        /// <summary>
        /// <see cref="IPlaybackRequest.Task"/>
        /// </summary>
        public Task Task => _sequenceCompletion.Task;

        #endregion IPlaybackRequest

        #region Public

        /// <summary>
        /// See <see cref="Settings.VideoOutTimeoutSeconds"/>
        /// </summary>
        public TimeSpan Timeout { get; }

        /// <summary>
        /// CTOR
        /// </summary>
        public PlaybackRequest(IPlaybackRequestAbilities playbackAbilities)
        {
            this.PlaybackAbilities = playbackAbilities;
            _sequenceCompletion = new TaskCompletionSource<Unit>();
            // Read once per request from application settings; a setting of 5 gives a 5-second
            // TimeSpan, and a later change only affects requests constructed afterwards.
            Timeout = Properties.Settings.Default.VideoOutTimeoutSeconds.Seconds();
        }

        /// <summary>
        /// Handle cancellation.
        /// </summary>
        public async Task Run(CancellationToken token)
        {
            // Already cancelled: the virtual OnCancelled runs, so derived handling such as
            // PlayRequest's abort logging also happens, and RunInternal is never called.
            if (token.IsCancellationRequested)
            {
                OnCancelled();
                return;
            }

            await RunInternal(token);

            // No-op if OnCancelled already cancelled the task while RunInternal was running.
            _sequenceCompletion.TrySetResult(Unit.Default);
        }

        /// <summary>
        /// Called when request is cancelled via a <see cref="CancellationToken"/> or requester's <see cref="Task"/>.
        /// </summary>
        public virtual void OnCancelled()
        {
            _sequenceCompletion.TrySetCanceled();
        }

        #endregion Public

        #region Protected

        /// <summary>
        /// Set the video permission notification on this <see cref="IPlaybackRequest"/>'s <see cref="IPlaybackRequest.CurrentVcrMode"/>.  Runs
        /// the commands required to satisfy the request.
        /// </summary>
        /// <param name="command"></param>
        /// <param name="callerName"></param>
        /// <returns></returns>
        protected async Task RunPlaybackCommand(Func<PlayableWrapper, Task> command, [CallerMemberName] string callerName = "Unknown")
        {
            // Members are fetched on each call, so a request issuing several commands addresses
            // whoever is a member at that moment.
            var wrappers = PlaybackAbilities.GetCurrentMembers();

            await wrappers.SelectAsync(member =>
            {
                var mc = member.TucsonController;
                // A member without a controller is logged and counted as done rather than failing
                // the batch.
                if (mc is null)
                {
                    Log.Warn($"PlaybackManager.{nameof(RunPlaybackCommand)}: null TucsonController");
                    return Task.FromResult(Unit.Default);
                }

                // Set before the skip check, so members that receive no command still get the
                // notification for the current mode.
                member.SetVideoPermissionNotification(PlaybackAbilities.CurrentVcrMode);

                // Skip when commands are suspended, or when the member lacks playback permission
                // and the mode is not Live. For example, a member without permission is skipped in
                // Playback mode, but the same member in Live mode still gets the command.
                if (PlaybackAbilities.SuspendCommands ||
                    (!member.PlaybackPermission && PlaybackAbilities.CurrentVcrMode != VcrMode.Live))
                {
                    return Task.FromResult(Unit.Default);
                }

                Log.Debug($"Running playback command from {callerName} for {mc.Id}.");

                // ContinueWith runs whatever the command's outcome, and Unwrap yields a task that
                // completes with Unit, so a faulted or cancelled member command does not fault the
                // batch.
                return command.Invoke(new PlayableWrapper(mc)).ContinueWith(t => Task.FromResult(Unit.Default)).Unwrap();
            });

            // Cleared only after every per-member task has been awaited.
            PlaybackAbilities.PullPositionTimerLock = null;
        }

        /// <summary>
        /// Runs the commands required to satisfy the request.
        /// </summary>
        /// <returns>
        /// The task.
        /// </returns>
        protected abstract Task RunInternal(CancellationToken token);

        /// <summary>
        /// Pauses every member at the current Position. Then, only when syncAfterPause is set and
        /// the request is neither cancelled nor paused from live, it reads the master's actual time
        /// and queues all members to it so they rest on the same frame.
        /// </summary>
        protected async Task PauseInternal(bool isPausedLive, bool syncAfterPause, CancellationToken token)
        {
            await RunPlaybackCommand(playableWrapper => playableWrapper.Pause(Instant.FromDateTimeUtc(PlaybackAbilities.Position)), nameof(PauseInternal));

            if (!syncAfterPause)
            {
                return;
            }

            if (token.IsCancellationRequested)
            {
                return;
            }

            if (isPausedLive)
            {
                return;
            }

            // Falls back to the first current member when no master is set; this is null when
            // there are no members either.
            var masterItem = PlaybackAbilities.GetMasterItem() ?? PlaybackAbilities.GetCurrentMembers().FirstOrDefault();
            if (masterItem == null)
            {
                Log.Warn("No master item could be found. Sync after pause will not occur.");
                return;
            }

            var tc = masterItem.TucsonController;
            if (tc is null)
            {
                Log.Warn("The master item has no Tucson controller. Sync after pause will not occur.");
                return;
            }

            var playableWrapper = new PlayableWrapper(tc);

            var bestEstimateOfPausePosition = await GetBestEstimateOfPausePosition(playableWrapper, token);
            if (token.IsCancellationRequested)
            {
                return;
            }

            // An empty estimate only logs a warning. With a time, Position is replaced by it and
            // every member is queued there at speed 0 with resume speed 1; the timeout wraps the
            // whole fan-out, and expiry is only logged.
            await bestEstimateOfPausePosition.Match(
                () =>
                {
                    Log.Warn("No sync occured after pause.");
                    return Task.FromResult(false);
                },
                async time =>
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    // Position is written before the command so that the queue parameters below
                    // read the synchronized time.
                    PlaybackAbilities.Position = time.ToDateTimeUtc();
                    try
                    {
                        await RunPlaybackCommand(p => p.Queue(new PlayParameter(0, PlaybackAbilities.Position, DateTime.UtcNow, DecoderOperation.Queue, 1)), "PauseInternal").TimeoutAfter(Timeout);
                    }
                    catch (TimeoutException)
                    {
                        Log.Warn("Sync after pause failed due to a timeout.");
                    }
                }
            );
        }

        private async Task<Functional.Option.Option<Instant>> GetBestEstimateOfPausePosition(PlayableWrapper playableWrapper, CancellationToken cancellationToken)
        {
            // This snapshot detects whether another request moved Position while the actual time
            // was being awaited.
            var initialPosition = PlaybackAbilities.Position;

            Functional.Option.Option<Instant> result = default;
            Functional.Option.Option<Instant> actualTime = await playableWrapper.GetActualPlaybackTime(cancellationToken);
            // A changed Position means a later request has set it, so the fetched time is
            // discarded and the result keeps its default value.
            if (PlaybackAbilities.Position == initialPosition)
            {
                // Position was not changed by another request in the queue. Safe to change it.
                actualTime.Match(
                    () => Log.Warn("No time could be retrieved for video."),
                    time =>
                    {
                        if (time.ToUnixTimeTicks() == 0)
                        {
                            // When going Live the cells may return a currentTime of 0 (12/30/1899 7:00 PM)
                            // This causes the greyed timeline to go to machine 0 and breaks the sync
                            // Try estimating the pause position from current frame
                            time = playableWrapper.GetCurrentPlaybackTime();
                        }
                        result = time;
                    }
                );
            }
            else
            {
                Log.Debug("Time/position was changed since pause was requested. No position sync occured.");
            }

            return result;
        }

        #endregion Protected
    }
}
