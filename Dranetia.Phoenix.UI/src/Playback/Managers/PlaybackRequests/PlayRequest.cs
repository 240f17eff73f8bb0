/*
 * Sends a play command to every current playback member in two phases. SynchronizationSequence
 * runs first: when coming from live it sends the retained Play itself, and at speed zero it queues
 * every member to the anchor with a resume speed of 1 so they all cue to the same point.
 * RunInternal then sends a final retained Play only when the request neither came from live nor
 * asked for speed zero. Cancellation is checked before and after the first phase, and Abort and
 * OnCancelled share the _isAborted flag that decides whether the closing log line is written.
 */
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Cell;
using Dranetia.Phoenix.UI.Tucson.Core;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests
{
    /// <summary>
    /// Sends a play command to all <see cref="PlaybackAbilities"/> <see cref="PlayableWrapper"/> with a tucson controller.
    /// </summary>
    public class PlayRequest : PlaybackRequest
    {
        private readonly bool _wasLive;
        private readonly string _callerName;
        private readonly PlayParameter _param;
        /// <summary>
        /// Shared by all instances; each constructor takes the current value and then increments
        /// it, so the first request gets 0, the next 1, and so on. The id only tags the start, end
        /// and abort log lines of one request.
        /// </summary>
        private static short SynchronizationSequenceCounter;
        private readonly short _sequenceId;
        /// <summary>
        /// Set by Abort, either from a cancellation check here or from OnCancelled; once true, the
        /// ending debug line in RunInternal is skipped.
        /// </summary>
        private bool _isAborted;

        public PlayRequest(PlayParameter param, bool wasLive, string callerName, IPlaybackRequestAbilities playbackAbilities)
            : base(playbackAbilities)
        {
            _param = param;
            _wasLive = wasLive;
            _callerName = callerName;
            _sequenceId = SynchronizationSequenceCounter++;
        }

        protected override async Task RunInternal(CancellationToken token)
        {
            var members = PlaybackAbilities.GetCurrentMembers();
            // Members without a controller appear as -1, so controllers 7 and 12 plus one null
            // controller give "7,12,-1".
            var memberIds = string.Join(",", members.Select(m => (long?)m.TucsonController?.Id ?? -1));

            // Cancelled before anything is sent: no start line is logged, and RunInternal returns
            // normally, so Run then completes the task unless OnCancelled already cancelled it.
            if (token.IsCancellationRequested)
            {
                Abort();
                return;
            }

            Log.Debug($"Starting synchronization sequence {_sequenceId} for {memberIds}.");

            try
            {
                await SynchronizationSequence(token, members);
                if (token.IsCancellationRequested)
                {
                    Abort();
                    return;
                }

                // Skipping here avoids sending Play twice to members that just received it in the
                // live branch.
                if (_wasLive)
                {
                    // The play command was issued by SynchronizationSequence().
                    return;
                }

                // Only a nonzero speed needs this second Play; at speed zero the queue sent by
                // SynchronizationSequence is the final command. Here the timeout wraps the whole
                // fan-out rather than each member's command, and expiry is only logged.
                if (!(_param.Speed == 0.0))
                {
                    try
                    {
                        await RunPlaybackCommand(
                            member => member.Play(_param, retain: true),
                            _callerName).TimeoutAfter(Timeout);
                    }
                    catch (System.TimeoutException)
                    {
                        Log.Warn("Finishing play command timed out.");
                    }
                }
            }
            finally
            {
                // OnCancelled may call Abort while the sequence is still awaiting, which
                // suppresses this line.
                if (!_isAborted)
                {
                    Log.Debug($"Ending synchronization sequence {_sequenceId} for {memberIds}.");
                }
            }
        }

        public override void OnCancelled()
        {
            base.OnCancelled();
            // The base call marks the shared task cancelled; Abort then logs once and suppresses
            // the ending line.
            Abort();
        }

        private async Task SynchronizationSequence(CancellationToken token, IReadOnlyList<ICanDoPlayback> members)
        {
            try
            {
                // Coming from live, the retained Play is sent here with a timeout on each member's
                // command, which is why RunInternal returns right after this phase.
                if (_wasLive)
                {
                    await RunPlaybackCommand(
                        member => member.Play(_param, retain: true).TimeoutAfter(Timeout),
                        "GoIntoPlayback");

                    return;
                }

                if (token.IsCancellationRequested)
                {
                    Abort();
                    return;
                }

                // server's X0 is treated like X.
                // Issue a queue to what we want to play at so that it will always be in sync.
                // We need to send the commands to each player this happens to be playing at the same time.
                // This is unideal but works with our current architecture.
                // To do it right, we need to add support for this type of client synchronization to the protocol.
                if (_param.Speed == 0.0)
                {
                    // Speed 0 with resume speed 1, anchored at the requested point and stamped
                    // with the current UTC time.
                    var queuePoint = new PlayParameter(0, _param.Anchor, Instant.FromDateTimeUtc(DateTime.UtcNow), DecoderOperation.Queue, 1);
                    await RunPlaybackCommand(
                        member => member.Queue(queuePoint).TimeoutAfter(Timeout),
                        "Queue");
                }
            }
            catch (TimeoutException)
            {
                // A timeout or cancellation in this phase is logged and not rethrown, so
                // RunInternal goes on to its own cancellation check.
                Log.Warn("Play command(s) timed out.");
            }
            catch (OperationCanceledException)
            {
                Log.Warn("Task completion was cancelled. Probably due to an error during a command.");
            }
        }

        private void Abort()
        {
            // Only the first call logs; later calls just leave the flag set.
            if (!_isAborted)
            {
                Log.Debug($"Aborted synchronization sequence {_sequenceId}.");
            }
            _isAborted = true;
        }

        private bool AreAllMembersPaused(IReadOnlyList<ICanDoPlayback> members)
        {
            return members.All(
                p => p.TucsonController is ITucsonController tc
                    && tc.PlaybackController.LastRequestedPlayParameter.Speed == 0);
        }
    }
}
