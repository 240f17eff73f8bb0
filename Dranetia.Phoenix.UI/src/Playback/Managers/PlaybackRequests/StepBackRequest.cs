/*
 * Steps every member back by a fixed half second: StepRequest.RunInternal moves Position by the
 * negated increment and then calls StepBackward on each member, using the new position as the
 * anchor.
 */
using NodaTime;
using Dranetia.Phoenix.Common;
using Dranetia.Phoenix.Interfaces.Streaming;
using Dranetia.Phoenix.UI.Tucson.Core;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests
{
    /// <summary>
    /// Sends a step back command to all playable tucson controllers in <see cref="PlaybackAbilities"/>
    /// and updates the position and vcrmode accordingly.
    /// </summary>
    public class StepBackRequest : StepRequest
    {
        /// <summary>
        /// Kept positive and negated in GetStepIncrement; a Position of 10:00:05.000 becomes
        /// 10:00:04.500.
        /// </summary>
        private const long STEP_BACK_INCREMENT_IN_MILLISECONDS = 500;

        #region StepRequest

        /// <summary>
        /// Read by the StepRequest constructor before this class's constructor body runs, so it
        /// must stay a constant.
        /// </summary>
        protected override VcrMode Mode => VcrMode.StepBackward;

        protected override DecoderOperation DecoderOperation => DecoderOperation.StepBack;

        protected override Func<IPlaybackController, Instant, Task> StepAction => StepBack;

        #endregion StepRequest

        public StepBackRequest(IPlaybackRequestAbilities playbackAbilities)
            : base(playbackAbilities)
        {

        }

        private Task StepBack(IPlaybackController playbackController, Instant anchor)
        {
            return playbackController.StepBackward(anchor);
        }

        protected override Task<long> GetStepIncrement(CancellationToken token)
        {
            return Task.FromResult(-STEP_BACK_INCREMENT_IN_MILLISECONDS);
        }
    }
}
