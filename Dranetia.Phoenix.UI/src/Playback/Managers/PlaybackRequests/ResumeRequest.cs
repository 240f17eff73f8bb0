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
    /// Sends a play command to all playable tucson controllers in <see cref="PlaybackAbilities"/>
    /// and updates the position and vcrmode accordingly.
    /// </summary>
    public class ResumeRequest : PlaybackRequest
    {
        private readonly Instant _anchor;
        private readonly double _speed;

        public ResumeRequest(Instant anchor, double speed, IPlaybackRequestAbilities playbackAbilities)
            : base(playbackAbilities)
        {
            _anchor = anchor;
            _speed = speed;
        }

        /// <summary>
        /// Blocks until an abort is requested by the requester or controllers respond that the play command is complete.
        /// </summary>
        protected override async Task RunInternal(CancellationToken token)
        {
            try
            {
                Log.Debug($"Issuing resume command for position {_anchor} and speed {_speed}");

                // Speed is used both as the play speed and the resume speed so the members keep
                // playing after reaching the anchor.
                var playParam = new PlayParameter(_speed, _anchor, Instant.FromDateTimeUtc(System.DateTime.UtcNow), operation: DecoderOperation.Queue, _speed);
                // retain: true is passed so the controller keeps this parameter; the timeout
                // applies to each member separately.
                await RunPlaybackCommand(member => member.Play(playParam, retain: true).TimeoutAfter(Timeout), "Resume");
            }
            catch (TimeoutException)
            {
                Log.Warn("queue command timed out.");
            }
        }
    }
}
