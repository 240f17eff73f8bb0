/*
 * Decorates a playback request by raising its command feedback first and then returning the
 * wrapped request's task directly, without awaiting it.
 */
using Dranetia.Phoenix.Common.Playback;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests.Decorators
{
    public class ShowUIFeedback : PlaybackRequestDecorator
    {
        private readonly PlaybackCommandFeedback _feedback;

        public ShowUIFeedback(
            IPlaybackRequest decoratedRequest,
            PlaybackCommandFeedback feedback,
            IPlaybackRequestAbilities playbackAbilities) : base(decoratedRequest, playbackAbilities)
        {
            _feedback = feedback;
        }

        public override Task Run(CancellationToken token)
        {
            // The feedback is raised before the request starts, so it appears even if the request
            // later fails or is cancelled.
            PlaybackAbilities.FirePlaybackCommandFeedbackChangedEvent(_feedback);

            return DecoratedRequest.Run(token);
        }
    }
}
