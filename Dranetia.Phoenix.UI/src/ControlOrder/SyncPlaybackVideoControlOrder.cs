/*
 * Control order that applies a PlayParameter to a tab's synchronized playback group. It skips the
 * command when the tab's current sync state already holds an equal parameter. Otherwise it moves
 * the sync manager to the sender's timestamp and runs the command through PlaybackCommandExecutor.
 */
using Dranetia.Phoenix.DataTypes.Streaming;
using Dranetia.Phoenix.UI.Tab;
using Dranetia.Serenity.Interfaces.Custom;
using System;
using System.Threading.Tasks;
using Dranetia.Phoenix.UI.Playback.Managers;
using Dranetia.Serenity.Interfaces;

namespace Dranetia.Phoenix.UI.ControlOrder
{

    public class SyncPlaybackVideoControlOrder : TabControlOrder
    {
        private readonly PlayParameter _playParameter;
        private readonly ISerPlaybackState _playbackState;

        public SyncPlaybackVideoControlOrder(PlayParameter playParameter, ISerPlaybackState playbackState)
        {
            _playParameter = playParameter;
            _playbackState = playbackState;
        }

        public override Task Execute(TabViewModel tabViewModel)
        {
            if (tabViewModel == null)
            {
                throw new ArgumentNullException(nameof(tabViewModel));
            }

            var currentParam = tabViewModel.TabDefinition.CurrentSyncPlaybackState?.PlayParameter;
            // An equal parameter is treated as already applied and reported as true without
            // touching playback.
            if (currentParam != null && currentParam.Equals(_playParameter))
            {
                return Task.FromResult(true);
            }

            var playbackManager = tabViewModel.CurrentSyncPlaybackManager;

            // Position is set first, so the step, play or pause runs from the sender's timestamp
            // rather than the local one.
            playbackManager.Position = _playbackState.Timestamp;

            var playbackCommandExecutor = new PlaybackCommandExecutor(playbackManager, _playParameter);

            return playbackCommandExecutor.RunPlayParameterCommand();
        }

        public override string ToString()
        {
            return $"{nameof(SyncPlaybackVideoControlOrder)}, Param: {_playParameter}.";
        }
    }
}
