/*
 * Shared flow for step requests. The constructor checks whether the current mode needs a pause,
 * then immediately switches the mode to the subclass's Mode and sets speed to 0, so these changes
 * take effect when the request is created, not when it runs. RunInternal pauses if needed, asks
 * the subclass for a millisecond increment, moves Position by it, records a new
 * CurrentPlayParameter and announces the command, then sends StepAction to every member with a
 * timeout on each. Subclasses supply Mode, DecoderOperation, StepAction and the increment.
 */
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Tucson.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests
{
    /// <summary>
    /// Abstract implementation for step request functionality.
    /// </summary>
    [SuppressMessage("StyleCop.CSharp.OrderingRules", "SA1204:StaticElementsMustAppearBeforeInstanceElements", Justification = "Reviewed.")]
    [SuppressMessage("StyleCop.CSharp.SpacingRules", "SA1008:OpeningParenthesisMustBeSpacedCorrectly", Justification = "Reviewed.")]
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1502:ElementMustNotBeOnASingleLine", Justification = "Reviewed.")]
    [SuppressMessage("StyleCop.CSharp.ReadabilityRules", "SA1101:PrefixLocalCallsWithThis", Justification = "Reviewed.")]
    public abstract class StepRequest : PlaybackRequest
    {
        /// <summary>
        /// Fixed at construction from the mode in force before the constructor overwrote it.
        /// </summary>
        private bool _pauseRequired;

        #region PlaybackRequest

        /// <summary>
        /// Pauses through a nested PauseRequest without position sync, awaited with the same token;
        /// the check afterwards stops the step if cancellation arrived during the pause.
        /// </summary>
        protected async Task PrepareStep(CancellationToken token)
        {
            if (_pauseRequired)
            {
                token.ThrowIfCancellationRequested();
                // Assume live is paused since we have to move out of move/play mode + xk
                await new PauseRequest(PlaybackAbilities, syncAfterPause: false).Run(token);
            }

            token.ThrowIfCancellationRequested();
        }

        protected override async Task RunInternal(CancellationToken token)
        {
            try
            {
                await PrepareStep(token);

                var stepIncrement = await GetStepIncrement(token);
                Log.Debug($"Step increment: {stepIncrement}.");

                token.ThrowIfCancellationRequested();

                // An increment of -500 moves 12:00:10.000 to 12:00:09.500; an increment of 0
                // leaves Position unchanged.
                PlaybackAbilities.Position = PlaybackAbilities.Position.AddMilliseconds(stepIncrement);

                // Speed here is the 0.0 set by the constructor, unless something changed it since.
                PlaybackAbilities.CurrentPlayParameter = new PlayParameter(PlaybackAbilities.Speed, PlaybackAbilities.Position, DateTime.UtcNow, DecoderOperation);

                PlaybackAbilities.OnPlaybackCommandExecuting();

                var anchor = Instant.FromDateTimeUtc(PlaybackAbilities.Position);
                // The anchor is captured once, so every member steps to the same instant.
                await RunPlaybackCommand(p => StepAction(p, anchor).TimeoutAfter(Timeout));
            }
            catch (TimeoutException)
            {
                Log.Error("Step timed out waiting for the operation to complete.");
            }
            catch (OperationCanceledException)
            {
                Log.Warn($"Step was cancelled. Probably due to an error during a command.");
            }
        }

        protected abstract VcrMode Mode { get; }

        protected abstract DecoderOperation DecoderOperation { get; }

        protected abstract Func<IPlaybackController, Instant, Task> StepAction { get; }

        protected abstract Task<long> GetStepIncrement(CancellationToken token);

        #endregion PlaybackRequest

        public StepRequest(
            IPlaybackRequestAbilities playbackAbilities)
            : base(playbackAbilities)
        {
            // From Live a pause is needed; from Playback or either step mode it is not, so a run
            // of consecutive steps skips the pause.
            _pauseRequired = !(playbackAbilities.CurrentVcrMode is VcrMode.Playback or VcrMode.StepBackward or VcrMode.StepForward);

            // Mode is read virtually inside the constructor, so an overriding property must not
            // depend on fields of the derived instance.
            playbackAbilities.CurrentVcrMode = Mode;
            playbackAbilities.Speed = 0.0;
        }
    }
}
