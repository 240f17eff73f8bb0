/*
 * Steps forward by one frame, led by the master member. After any needed pause, the master's
 * controller steps one frame, its actual playback time is read back, Position is set to that time,
 * and every member gets StepForward at that instant. RunInternal is replaced, so StepAction and
 * GetStepIncrement exist only to satisfy StepRequest.
 */
using Functional.Option;
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Tucson.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests
{
    /// <summary>
    /// Sends a step forward command to all playable tucson controllers in <see cref="PlaybackAbilities"/>
    /// and updates the position and vcrmode accordingly.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1500:CurlyBracketsForMultiLineStatementsMustNotShareLine", Justification = "Reviewed.")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "Reviewed.")]
    public class StepForwardRequest : StepRequest
    {
        #region StepRequest

        /// <summary>
        /// Read by the StepRequest constructor before this class's constructor body runs, so it
        /// must stay a constant.
        /// </summary>
        protected override VcrMode Mode => VcrMode.StepForward;

        protected override DecoderOperation DecoderOperation => DecoderOperation.StepForward;

        protected override Func<IPlaybackController, Instant, Task> StepAction => (c, i) => Task.CompletedTask;

        #endregion StepRequest

        public StepForwardRequest(
            IPlaybackRequestAbilities playbackAbilities)
            : base(playbackAbilities)
        {
        }

        protected override async Task RunInternal(CancellationToken token)
        {
            try
            {
                // One timeout covers the whole sequence, including the pause in PrepareStep and
                // the master's frame step; expiry and cancellation are logged, not rethrown.
                await StepForwardSequence(token).TimeoutAfter(Timeout);
            }
            catch (TimeoutException)
            {
                Log.Warn($"Step-forward timed out");
            }
            catch (OperationCanceledException)
            {
                Log.Warn("Step-forward was cancelled.");
            }
        }

        private async Task StepForwardSequence(CancellationToken token)
        {
            await PrepareStep(token);

            var master = PlaybackAbilities.GetMasterItem() ?? PlaybackAbilities.GetCurrentMembers().FirstOrDefault();
            // Covers both a request with no members at all and a master without a controller.
            if (master?.TucsonController is null)
            {
                Log.Warn("Can't step forward without a controller");
                return;
            }
            // Only the master advances by a frame; the other members are moved to its resulting
            // time below.
            await master.TucsonController.PlaybackController.StepFrameForward();

            token.ThrowIfCancellationRequested();

            var playableWrapper = new PlayableWrapper(master.TucsonController);
            var newPositionOption = await playableWrapper.GetActualPlaybackTime(token);
            // Without a readable time, Position is left unchanged and no member is told to step.
            if (!newPositionOption.HasValue)
            {
                Log.Warn("Failed to get current position after step-by-frame.");
                return;
            }

            token.ThrowIfCancellationRequested();

            PlaybackAbilities.Position = newPositionOption.Value.ToDateTimeUtc();
            // No callerName is passed, so the log line shows StepForwardSequence as the caller.
            await RunPlaybackCommand(p => p.StepForward(newPositionOption.Value));
        }

        protected override Task<long> GetStepIncrement(CancellationToken token)
        {
            return Task.FromResult(0L);
        }
    }
}
