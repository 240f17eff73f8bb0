/*
 * Builds the request that pauses playback. It freezes the current speed and position into a new
 * play parameter, raises the executing notification and hands on whether playback was live.
 */
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Playback;
using Dranetia.Phoenix.DataTypes.Extensions;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.Interfaces.Streaming;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests
{
    public class PauseRequest : PlaybackRequest
    {
        private readonly bool _syncAfterPause;

        public PauseRequest(IPlaybackRequestAbilities playbackAbilities, bool updateModeAndSpeed = true, bool syncAfterPause = true) : base(playbackAbilities)
        {
            _syncAfterPause = syncAfterPause;
            // When false, mode and speed stay as they are, so the play parameter built in
            // RunInternal keeps the current Speed.
            if (updateModeAndSpeed)
            {
                playbackAbilities.CurrentVcrMode = VcrMode.Paused;
                playbackAbilities.Speed = 0;
            }
        }

        protected override async Task RunInternal(CancellationToken token)
        {
            // Read before the play parameter is replaced below; afterwards the live flag could no
            // longer be read from it.
            bool isLive = PlaybackAbilities.CurrentPlayParameter.IsLive();

            PlaybackAbilities.CurrentPlayParameter = new PlayParameter(PlaybackAbilities.Speed, PlaybackAbilities.Position, DateTime.UtcNow);

            PlaybackAbilities.OnPlaybackCommandExecuting();

            await PauseInternal(isLive, _syncAfterPause, token);
        }
    }
}
