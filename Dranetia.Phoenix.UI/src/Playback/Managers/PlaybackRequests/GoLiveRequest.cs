/*
 * Builds the request that switches playback to live: it stamps the current UTC time and a live
 * play parameter, raises the executing notification, then sends the go-live command.
 */
using Dranetia.Phoenix.Common.Constants;
using Dranetia.Phoenix.Common.Logging;
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Tucson.Properties;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace Dranetia.Phoenix.UI.Playback.Managers.PlaybackRequests
{
    public class GoLiveRequest : PlaybackRequest
    {
        public GoLiveRequest(IPlaybackRequestAbilities playbackAbilities) : base(playbackAbilities)
        {
            // Mode and speed are set as soon as the request is constructed, before RunInternal
            // runs.
            playbackAbilities.CurrentVcrMode = VcrMode.Live;
            playbackAbilities.Speed = 1;
        }

        protected override async Task RunInternal(CancellationToken token)
        {
            // set date to current UTC date/time
            PlaybackAbilities.Position = DateTime.UtcNow;

            Log.Debug("Go live.");

            PlaybackAbilities.CurrentPlayParameter = PlayParameter.CreateLivePlayParameter(Settings.Default.LiveBuffer);

            PlaybackAbilities.OnPlaybackCommandExecuting();

            await RunPlaybackCommand((playbackController) => playbackController.GoLive());
        }
    }
}
