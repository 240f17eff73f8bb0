using NodaTime;
using Dranetia.Phoenix.Common.Extensions;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using System;
using System.Threading;
using System.Threading.Tasks;
using Dranetia.Phoenix.Common.Threading.Tasks;
using Dranetia.Phoenix.Common.Constants;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests
{
    /// <summary>
    /// Sends a queue command to all playable tucson controllers in <see cref="PlaybackAbilities"/>
    /// and updates the position and vcrmode accordingly.
    /// </summary>
    public class QueueRequest : PlaybackRequest
    {
        private readonly Instant _queuePosition;
        private readonly double _resumeSpeed;

        public QueueRequest(Instant queuePosition, double resumeSpeed, IPlaybackRequestAbilities playbackAbilities)
            : base(playbackAbilities)
        {
            _queuePosition = queuePosition;
            _resumeSpeed = resumeSpeed;
        }

        /// <summary>
        /// Blocks until an abort is requested by the requester or controllers respond that queue is complete.
        /// </summary>
        protected override async Task RunInternal(CancellationToken token)
        {
            try
            {
                Log.Debug($"Issuing queue command for position {_queuePosition} and speed {_resumeSpeed}");

                // Speed 0 holds the decoder still; _resumeSpeed is passed separately for when
                // playback continues.
                var playParam = new PlayParameter(0, _queuePosition, Instant.FromDateTimeUtc(System.DateTime.UtcNow), operation: DecoderOperation.Queue, _resumeSpeed);
                // Per-member timeouts are absorbed by RunPlaybackCommand, so this catch only sees
                // a TimeoutException raised outside the member commands.
                await RunPlaybackCommand(member => member.Queue(playParam).TimeoutAfter(Timeout), "Queue");
            }
            catch (TimeoutException)
            {
                Log.Warn("queue command timed out.");
            }
        }
    }
}
